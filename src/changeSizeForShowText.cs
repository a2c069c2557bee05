/*
 * Sizes a text box and its two backgrounds to the number of lines the text needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class changeSizeForShowText : MonoBehaviour
{
    public GameObject info;
    public GameObject Bg_1;
    public GameObject Bg_2;

    public float lineSpace;
    public int fontSize;
    public int BGHeight;
    public int fontHeight;
    // Start is called before the first frame update
    void Start()
    {
        var mytext = info.GetComponent<Text>();
        mytext.fontSize = fontSize;
        mytext.lineSpacing = lineSpace;
    }

    public void updateTextHeight()
    {
        var info_text = info.GetComponent<Text>();

        // Line count is preferred height over the maximum font size, rounded so only a fraction
        // above 0.5 adds a line: 130 over 40 is 3.25, so 3 lines.
        var num = (float)info_text.preferredHeight / (float)info_text.resizeTextMaxSize;

        int test_num;
        if (num - (int)num > 0.5f)
        {
            test_num = (int)num + 1;
        }
        else
        {
            test_num = (int)num;
        }

        var tRect = Bg_1.GetComponent<RectTransform>();
        // Height is 80 plus one maximum font size per extra line; 3 lines of size 40 give 160.
        tRect.sizeDelta = new Vector2(tRect.sizeDelta.x, 80 + info_text.resizeTextMaxSize * (test_num - 1));

        var tRect2 = this.gameObject.GetComponent<RectTransform>();
        tRect2.sizeDelta = new Vector2(tRect2.sizeDelta.x, 80 + info_text.resizeTextMaxSize * (test_num - 1));

        var tRect3 = Bg_2.GetComponent<RectTransform>();
        tRect3.sizeDelta = new Vector2(tRect3.sizeDelta.x, 80 + info_text.resizeTextMaxSize * (test_num - 1));
    }

    private void onEnable()
    {
      
    }

    void Update()
    {
 
    }

 
}
