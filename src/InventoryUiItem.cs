/*
 * A clickable inventory slot that reports itself through static events and is restyled by whoever
 * listens. Start raises OnInit so a listener can lock, unlock or select it. A click raises OnClick
 * only while UiManager.eligibleForClick is true, and clears that flag first, so the listener must
 * set it back.
 */
using System;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryUiItem : MonoBehaviour, IPointerClickHandler
{
    public string id;
    public Image selectionImage;
    public GameObject priceInfo;
    public Image itemImage;

    /// <summary>
    /// Empty default handlers let OnClick(this) and OnInit(this) run even when nothing has
    /// subscribed.
    /// </summary>
    public static event Action<InventoryUiItem> OnClick = delegate { };
    public static event Action<InventoryUiItem> OnInit = delegate { };

    private void Start()
    {
        OnInit(this);
    }

    public void Lock(Sprite sprite)
    {
        selectionImage.sprite = sprite;
        priceInfo.SetActive(true);
    }

    public void Unlock(Sprite sprite)
    {
        selectionImage.sprite = sprite;
        priceInfo.SetActive(false);
    }

    public void Select(Sprite selectSprite)
    {
        selectionImage.sprite = selectSprite;
    }

    public void DeSelect(Sprite deselectSprite)
    {
        selectionImage.sprite = deselectSprite;
    }

    #region PointerEvents

    public void OnPointerClick(PointerEventData eventData)
    {
        if (UiManager.eligibleForClick)
        {
            UiManager.eligibleForClick = false;
            OnClick(this);
        }
    }

    #endregion PointerEvents
}
