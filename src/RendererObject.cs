/*
 * Base for sprite objects that are shown, hidden and placed edge to edge against one another. Init
 * caches the sprite bounds and the main camera once, on Awake or lazily from the edge tests and
 * SetPosition. SetActive keeps the flag, the renderer, the GameObject and the OnSetActive
 * listeners in step, and subclasses extend it.
 */
using UnityEngine;
using System;

public class RendererObject : MonoBehaviour {

	[SerializeField] protected bool active;
	[SerializeField] protected SpriteRenderer spriteRenderer;
	protected Bounds bounds;
	protected Camera mainCam;

	public Action<bool> OnSetActive = delegate {};

	private bool init;

	public virtual void Awake(){

		Init ();

	}

	public Bounds GetBounds(){

		return bounds;

	}

	public Camera GetCamera(){

		if (mainCam == null) {
			mainCam = Camera.main;
		}

		return mainCam;

	}

	public SpriteRenderer GetSpriteRenderer(){

		return spriteRenderer;

	}

	public virtual bool IsActiveSelf(){
		return spriteRenderer.enabled;
	}

	public bool IsRendRXLessThanCamLX(){

		Init ();

		// True once the whole sprite is off the camera's left side, the test used to recycle
		// foreground strips.
		if (spriteRenderer.RightEdge () < GetCamera ().LeftEdge ())
			return true;

		return false;

	}

	public bool IsRendRXLessThanCamRX(){

		Init ();

		if (spriteRenderer.RightEdge () < GetCamera ().RightEdge ())
			return true;

		return false;

	}

	private void Init(){

		// Bounds are taken from the sprite at first init only, so a later SetSprite does not
		// change the extents used for placement.
		if (init) {
			
			return;
		
		}

		bounds = spriteRenderer.bounds;
		mainCam = Camera.main;
		init = true;

	}

	public void SetPosition(RendererObject relativeObject, float xOffset = 0, float yOffset = 0){

		Init ();
		// Edge to edge: x is the relative object's centre plus both half-widths plus the gap. For
		// example, half-widths 1 and 0.5 with a gap of 2 put x at +3.5. Y is lowered by the
		// difference in half-heights, as in the overload below.
		Vector3 targetPos = new Vector3 (relativeObject.transform.position.x + relativeObject.GetBounds ().extents.x + xOffset + bounds.extents.x, relativeObject.transform.position.y - Mathf.Abs (relativeObject.GetBounds ().extents.y - bounds.extents.y) + yOffset);
		transform.position = targetPos;

	}

	/// <summary>
	/// Differs from the overload above only in height: y comes from baseObject, so a chain's height
	/// stays tied to its base while x follows the last link, and yOffset adds the step.
	/// </summary>
	public void SetPosition(RendererObject baseObject, RendererObject relativeObject, float xOffset = 0, float yOffset = 0){

		Init ();
		Vector3 targetPos = new Vector3 (relativeObject.transform.position.x + relativeObject.GetBounds ().extents.x + xOffset + bounds.extents.x, baseObject.transform.position.y - Mathf.Abs (baseObject.GetBounds ().extents.y - bounds.extents.y) + yOffset);
		transform.position = targetPos;

	}

	public virtual void SetActive(bool value){
		
		active = value;
		spriteRenderer.enabled = value;
		gameObject.SetActive (value);
		OnSetActive (value);

	}

	public void SetParent(RendererObject rObj){

		transform.SetParent (rObj.transform);

	}

	public void SetParent(Transform t){

		transform.SetParent (t);

	}

	public void SetLayer(int layer){
		gameObject.layer = layer;
	}

	public bool CompareLayer(int layer){
		return (gameObject.layer == layer) ? true : false;
	}

	public void SetSprite(Sprite sprite){

		spriteRenderer.sprite = sprite;

	}

}
