/*
 * Holds references to an avatar entry's accept panel, accept button, image and drag handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarItem : MonoBehaviour
{
    public GameObject pnlAccept;
    public Button btnAccept;
    public Image img;
    public OnDragButtonInScroll onDragButtonInScroll;
}
