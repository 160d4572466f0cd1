/*
 * Holds the button and fill graphic of one rating star, which Feedback wires up and toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackStar : MonoBehaviour
{
    public Button button;
    public Graphic fill;
}
