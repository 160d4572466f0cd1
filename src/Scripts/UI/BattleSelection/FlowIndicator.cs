/*
 * Shows the row range from GameManager and scrolls a flow texture. Start mirrors the container
 * horizontally when the flow is not ascending, and Update shifts the texture's UV offset every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlowIndicator : MonoBehaviour
{
    public Transform flowContainer;
    public RawImage flow;
    public Text minRowText;
    public Text maxRowText;
    public float speed;

    private void Start()
    {
        if (!Singleton<GameManager>.Instance.IsFlowAscending)
        {
            Vector3 localScale = flowContainer.localScale;
            localScale.x *= -1.0f;
            flowContainer.localScale = localScale;
        }

        minRowText.text = Singleton<GameManager>.Instance.minRow.ToString();
        maxRowText.text = Singleton<GameManager>.Instance.maxRow.ToString();
    }

    private void Update()
    {
        Rect rect = flow.uvRect;
        // The % keeps x within (-1, 1). With a speed of 0.5, x advances half a unit per second.
        rect.x = (rect.x + speed * Time.deltaTime) % 1.0f;
        flow.uvRect = rect;
    }
}
