/*
 * Holds a player slot's name text and icon image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class NewPlayerSlotContainer : MonoBehaviour
{
    public Text PlayerName;
    public Image PlayerIcon;
}
