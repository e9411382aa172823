/*
 * Holds references to an in-game player slot's name, icon parts, box counter and turn indicator.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PlayerSlotContainer : MonoBehaviour
{
    public Text PlayerName;
    public Image PlayerIcon;
    public Image PlayerIconShadow;
    public Image PlayerIconNumber;
    public Image PlayerBox;
    public Text PlayerBoxNumber;

    public GameObject PlayerTurnAnim;
}
