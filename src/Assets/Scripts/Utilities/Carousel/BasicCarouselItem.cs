/*
 * A carousel item that stores its index, shows it as text, and scales its scale root between
 * normal size and 1.1 as it becomes current or stops being current.
 */
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;

public class BasicCarouselItem : CarouselItem
{
    [SerializeField]
    private GameObject _root;

    [SerializeField]
    private TextMeshProUGUI _indexText;

    [SerializeField]
    private RectTransform _containerRect;

    [SerializeField]
    private Transform _scaleRoot;

    private int _itemIndex;

    /// <summary>
    /// Enlarged by 10% on x and y only; z stays 1.
    /// </summary>
    private Vector3 _selectedSize = new Vector3(1.1f, 1.1f, 1.0f);

    /*=================
    Custom Properties|
    ==================*/
    public override RectTransform ContainerRect => _containerRect;
    public override int ItemIndex => _itemIndex;

    /*===============
    Custom Functions|
    ================*/
    public override void UpdateInformation(int itemIndex)
    {
        _itemIndex = itemIndex;
        if (_indexText != null)
        {
            _indexText.text = itemIndex.ToString();
        }
    }

    public override int GetItemCount()
    {
        // Reports a fixed count of 9, whatever the index or content.
        return 9;
    }

    /// <summary>
    /// t runs 0 to 1. The current item grows from 1 to 1.1, so at t = 0.5 its scale is 1.05. Every
    /// other item is lerped from 1.1 back to 1, so at t = 1 only the current item is enlarged.
    /// </summary>
    public override void UpdateIndexPosition(float t, int currentIndex, int direction)
    {
        Vector3 normalSize = Vector3.one;
        if (currentIndex == _itemIndex)
        {
            _scaleRoot.transform.localScale = Vector3.Lerp(normalSize, _selectedSize, t);
        }
        else
        {
            _scaleRoot.transform.localScale = Vector3.Lerp(_selectedSize, normalSize, t);
        }
    }
}
