/*
 * Shows a number of up to three digits with digit sprites on a points label, and for bonuses adds
 * a plus sign after the highest digit.
 */
using UnityEngine;

public class Points : MonoBehaviour
{
    [SerializeField] public Sprite[] numbers;
    public Sprite plus;
    public SpriteRenderer[] digits;
    public SpriteRenderer plusDigit;

    /// <summary>
    /// digits[0] holds the ones, digits[1] the tens and digits[2] the hundreds, and numbers needs a
    /// sprite for each of 0..9. Example: 10 sets digits[0] to numbers[0] and digits[1] to
    /// numbers[1]. A score of 0, or of 1000 and above, matches no branch and leaves the digits as
    /// they were.
    /// </summary>
    public void ShowPoints(int score)
    {
        plusDigit.sprite = null;
            if (score > 0 && score < 10)
            {
                digits[0].sprite = numbers[score];
                digits[1].sprite = null;
                digits[2].sprite = null;

            }

            if (score >= 10 && score < 100)
            {
                digits[0].sprite = numbers[score % 10];
                digits[1].sprite = numbers[score / 10];
                digits[2].sprite = null;
            }

            if (score >= 100 && score < 1000)
            {
                digits[0].sprite = numbers[(score % 10)];
                digits[1].sprite = numbers[(score % 100) / 10];
                digits[2].sprite = numbers[(score / 100)];
            }
    }

    /// <summary>
    /// The plus goes into the slot just above the highest digit: 7 puts it in digits[1], 42 puts it
    /// in digits[2], and three-digit values use plusDigit.
    /// </summary>
    public void ShowBonus(int score)
    {
        if (score > 0 && score < 10)
        {
            digits[0].sprite = numbers[score];
            digits[1].sprite = plus;
            digits[2].sprite = null;
            plusDigit.sprite = null;
        }

        if (score >= 10 && score < 100)
        {
            digits[0].sprite = numbers[score % 10];
            digits[1].sprite = numbers[score / 10];
            digits[2].sprite = plus;
            plusDigit.sprite = null;
        }

        if (score >= 100 && score < 1000)
        {
            digits[0].sprite = numbers[(score % 10)];
            digits[1].sprite = numbers[(score % 100) / 10];
            digits[2].sprite = numbers[(score / 100)];
            plusDigit.sprite = plus;
        }
    }

    void DestroyPoints()
    {
        Destroy(this.gameObject);
    }
}
