/*
 * Builds a scrolling credits list from the strings that game.TextReplaceController returns for
 * "authors", then scrolls it upward forever. The first two strings go into the existing header and
 * body Text templates, and every later string goes into a clone of one template, chosen by
 * isFullName. Start sets fullUp to the scroll height, and Update moves the list up and resets it
 * to -600 once it passes that height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsPanel : MonoBehaviour
{
    public Text HeaderText;
    public Text BodyText;
    public float HeaderSpacing;
    public float BodySpacing;

    float fullUp = 0;


    RectTransform textParent;

    void Start()
    {
        // The spacing fields become full steps: the set gap plus the template's height.
        HeaderSpacing += HeaderText.rectTransform.sizeDelta.y;
        BodySpacing += BodyText.rectTransform.sizeDelta.y;


        textParent = HeaderText.transform.parent.GetComponent<RectTransform>();

        textParent.anchoredPosition = new Vector2(0.0f, -600.0f);

        string[] names = game.TextReplaceController.GetStringsContains("authors");

        if (names.Length < 2)
        {
            // With fewer than two strings fullUp stays 0, so Update resets the list as soon as its
            // y passes 0.
            return;
        }

        List<Text> texts = new List<Text>(names.Length);
        texts.Add(HeaderText);
        texts.Add(BodyText);


        

        // The second string always sits one BodySpacing below the header, whatever its kind.
        float yPos = HeaderText.rectTransform.anchoredPosition.y - BodySpacing;


        BodyText.rectTransform.anchoredPosition = new Vector2(0.0f, yPos);

        for(int i = 2; i < names.Length;i++)
        {
            // A string that isFullName rejects gets a header clone and a header gap.
            bool header = !isFullName(names[i]);

            yPos -= header ? HeaderSpacing : BodySpacing;

            Text same = header ? HeaderText : BodyText;

            texts.Add(GameObject.Instantiate(same, textParent));

            // texts[i] is the clone just added, because the two templates fill slots 0 and 1.
            texts[i].rectTransform.anchoredPosition = new Vector2(0.0f, yPos);
            texts[i].text = names[i];

        }

        HeaderText.text = names[0];
        BodyText.text = names[1];

        // Scroll height, e.g. BodySpacing 40 and final yPos -400 give 440.
        fullUp = BodySpacing - yPos;
    }

    bool isFullName(string str)
    {
        // True only when the first space is followed by a character that is not a digit and is
        // unchanged by ToUpper, so "Art Direction" is true, while "Art direction" and "Act 2" are
        // false.
        int i = str.IndexOf(' ');

        if(i < 0 || i == str.Length - 1)
        {
            return false;
        }

        char ch = str[i + 1];

        if(char.IsDigit(ch))
        {
            return false;
        }

        return char.ToUpper(ch) == ch;
    }

    void Update()
    {
        if(textParent.anchoredPosition.y > fullUp)
        {
            textParent.anchoredPosition = new Vector2(0.0f, -600.0f);
        }

        // Moves 100 units per second, whatever the frame rate.
        textParent.anchoredPosition += new Vector2(0.0f, Time.deltaTime * 100.0f);
    }
}
