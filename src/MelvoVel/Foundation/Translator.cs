/*
 * Sets a UI Text to the translation of objectName each time the component is enabled; Reset fills
 * both from the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelvoVel.Foundation
{
	public class Translator : MonoBehaviour
	{
		public string objectName;
		public Text text;

		void Reset()
		{
			text = GetComponent<Text>();
			objectName = gameObject.name;
		}

		void OnEnable()
		{
			text.text = LocaleManager.Translate(objectName);
		}
	}
}
