/*
 * A ring effect spawned by balls. The caller picks one of the three animations right after
 * Instantiate, and Start destroys the object three seconds later.
 */
using System.Collections;
using UnityEngine;

public class Circle : MonoBehaviour {
    private IEnumerator Start() {
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    public void SmallCircle() {
        GetComponent<Animator>().Play("Circle");
    }

    public void BigCircle() {
        GetComponent<Animator>().Play("BigCircle");
    }

    public void CoinCircle() {
        GetComponent<Animator>().Play("Coin");
    }
}
