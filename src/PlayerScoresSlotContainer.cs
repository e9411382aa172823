/*
 * Represents one player's row on the scores screen: crown, score, portrait and name images, plus
 * five images that show the box count digit by digit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class PlayerScoresSlotContainer : MonoBehaviour
{
    public Image CrownImage;
    public Image ScoreImage;
    public Image PlayerImage;
    public Text PlayerName;
    public Image[] PlayerBoxesNumbers = new Image[5];

    /// <summary>
    /// Shows Number with one sprite per digit, least significant first: 42 becomes "24000", so
    /// image 0 gets 2, image 1 gets 4, and images 2 to 4 are cleared.
    /// </summary>
    public void NumberToImage(int Number, Sprite[] BoxNumbers)
    {
        if (Number > 0)
        {
            string Digits = string.Concat(Number.ToString().Reverse());
            Debug.Log("Number: " + Number + ", For: " + (5 - Number.ToString().Length));
            Debug.Log("Text number: " + Digits + ", Lenght: " + Digits.Length);
            string Padding = string.Empty;

            // Padding brings Digits up to five characters. A number with more than five digits
            // gets no padding, and only its five lowest digits are read.
            for (int i = 0; i < 5 - Number.ToString().Length; i++)
            {
                Padding += "0";
            }

            Debug.Log("Text text: " + Padding);
            Digits += Padding;

            Debug.Log("Text number: " + Digits + ", Lenght: " + Digits.Length);

            bool Empty = true;

            // The scan runs from the most significant position down. Empty stays true until the
            // first nonzero digit, so leading zeros get no sprite but inner zeros do. Example: 102
            // gives 1, 0 and 2 in images 2, 1 and 0, and clears images 3 and 4.
            for (int i = PlayerBoxesNumbers.Length - 1; i >= 0; i--)
            {
                if (Convert.ToInt32(Digits[i].ToString()) != 0)
                {
                    Empty = false;
                }

                PlayerBoxesNumbers[i].sprite = !Empty ? BoxNumbers[Convert.ToInt32(Digits[i].ToString())] : null;
            }
        }
        else
        {
            // Zero or a negative number shows a single 0 in the lowest image.
            PlayerBoxesNumbers[0].sprite = BoxNumbers[0];

            for (int i = PlayerBoxesNumbers.Length - 1; i > 0; i--)
            {
                PlayerBoxesNumbers[i].sprite = null;
            }
        }
    }
}
