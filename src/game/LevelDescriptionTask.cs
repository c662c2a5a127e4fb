/*
 * Shows a task icon whose hover toggles a shared text bubble; SetSprite should run first so the
 * hover text is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class LevelDescriptionTask : MonoBehaviour
    {
        [SerializeField] Text Bubble;
        string text;
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
        public void SetSprite(Sprite sprite)
        {
            GetComponent<Image>().sprite = sprite;
            // The sprite's name doubles as the text lookup key.
            text = TextReplaceController.GetTextByKey(sprite.name);
        }
        void OnMouseEnter()
        {
            // Shows the bubble's parent, not the label itself.
            Bubble.transform.parent.gameObject.SetActive(true);
            Bubble.text = text;
        }
        void OnMouseExit()
        {
            Bubble.transform.parent.gameObject.SetActive(false);
        }
    }
}
