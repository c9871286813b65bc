/*
 * Holds references to two scroll objects; the close handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class GroundPanel : MonoBehaviour {
    public GameObject zpScroll,xqScroll;

    public void CloseBtn() {

    }
}
