/*
 * Shows one sprite from a serialized array on this object's Image, chosen by an index that is kept
 * inside the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSpriteHolder : MonoBehaviour
{
    Image self;

    [SerializeField]
    Sprite[] Sprites;

    private void Awake()
    {
        self = GetComponent<Image>();
    }


    /// <summary>
    /// Clamps the index, so with 4 sprites -3 gives 0 and 10 gives 3. With an empty array the index
    /// ends at -1 and the sprite is left unchanged.
    /// </summary>
    public void SetImage(int index)
    {
        if (index < 0)
        {
            index = 0;
        }

        if (index >= Sprites.Length)
        {
            index = Sprites.Length - 1;
        }

        if (index >= 0)
        {
            self.sprite = Sprites[index];
        }
    }
}
