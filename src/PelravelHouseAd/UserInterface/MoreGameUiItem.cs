/*
 * Shows one ad texture in a UI image and opens its stored link when the item is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PelravelHouseAd.UserInterface
{
	public class MoreGameUiItem : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField]
		private RawImage image;
		[SerializeField]
		private string url;

		public void SetInfo (Texture2D texture2D, string url) {
			this.url = url;
			image.texture = texture2D;
		}

		public void OnPointerClick (PointerEventData eventData) {
			// A click does nothing while no link is set.
			if (!string.IsNullOrEmpty (url))
				Application.OpenURL (url);
		}
	}
}
