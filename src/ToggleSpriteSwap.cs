/*
 * Toggle that shows StateOnSprite while on and the image's original sprite while off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : Toggle
{
    [SerializeField] private Sprite StateOnSprite;
    private Sprite _stateOffSprite;

    protected override void Start()
    {
        base.Start();
        // Captured after base.Start, so whatever sprite the image has then becomes the off sprite.
        // The listener runs only on value changes, so the image is not switched at startup.
        _stateOffSprite = image.sprite;
        onValueChanged.AddListener(val => image.sprite = val ? StateOnSprite : _stateOffSprite);
    }
}
