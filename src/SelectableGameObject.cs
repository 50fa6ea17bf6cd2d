/*
 * Draws a selection highlight behind a target sprite, both in play mode and in edit mode. Update
 * compares target and selected with their values from the previous frame. A change of target drops
 * the old highlight, selecting creates a tinted, enlarged copy of the target parented to it, and
 * deselecting destroys that copy. When an ObjectSequence is on the same object, the target follows
 * its current child.
 */
using UnityEngine;
using UnityEngine.UI;
using EduUtils.Visual;

[ExecuteInEditMode]	
public class SelectableGameObject : MonoBehaviour {

	public bool selected;
	public Color selectionHighlightColor = new Color(10f / 255f, 120f / 255f, 29f / 255f);
	public float selectionScaleSize = 1.1f;
	public GameObject target;
	public bool Selectable = true;
	private GameObject oldTarget;
	private bool oldSelectedValue;
	private bool canUpdate = true;
	private bool shouldShowWarning = true;

	private GameObject selectionGameObject;

	void Awake()
	{
		ObjectSequence os = gameObject.GetComponent<ObjectSequence>();
		if (os == null)
		{
			if (target == null)
			{
				target = gameObject;
			}
			// Without a sequence, an unset target defaults to this object.
			return;
		}

		target = os.CurrentChild;
		os.CurrentChildChanged += attachedSequence_CurrentChildChanged;
	}

	private void attachedSequence_CurrentChildChanged(ObjectSequence objectSequence, uint index)
	{
		target = objectSequence.CurrentChild;
	}

	void showTargetRendererWarning () {
		if (shouldShowWarning)
		{
			Debug.LogWarning("Target does not have a sprite renderer!");
			shouldShowWarning = false;
		}
	}
	
	void Update () {


		if (!canUpdate)
		{
			return;
		}
		
		bool destroyed = false;
		// A new target gets a fresh warning and loses the old highlight. Setting destroyed forces
		// the highlight to be rebuilt below, even if selected did not change.
		if (oldTarget != target)
		{
			oldTarget = target;
			shouldShowWarning = true;
			doDestroy (selectionGameObject);
			destroyed = true;
		}
	
		if (target == null)
		{
			return;
		}

		if (target.GetComponent<SpriteRenderer>() == null)
		{
			showTargetRendererWarning ();
			return;
		}


		// An unselectable object is always shown as deselected.
		if (!Selectable)
		{
			selected = false;
		}
	
		if (selected != oldSelectedValue || destroyed)
		{
			oldSelectedValue = selected;
			if (selected == true)
			{
				if (selectionGameObject != null)
				{
					doDestroy (selectionGameObject);
				}
			
				selectionGameObject = Instantiate(target, target.transform.position, target.transform.rotation);
				selectionGameObject.name = "SelectionGameObject";
				// The copy's own SelectableGameObject is removed so the copy does not run this
				// logic on itself.
				doDestroy (selectionGameObject.GetComponent<SelectableGameObject> ());
				SpriteRenderer selectionRenderer = selectionGameObject.GetComponent<SpriteRenderer>();
				SpriteRenderer targetRenderer = target.GetComponent<SpriteRenderer>();
			
				selectionRenderer.sortingLayerID = targetRenderer.sortingLayerID;
				// The copy sits one sorting order below the target on the same layer, so the
				// enlarged, tinted copy shows only around the target's edges.
				selectionRenderer.sortingOrder = targetRenderer.sortingOrder - 1;
				selectionRenderer.color = selectionHighlightColor;
			
				selectionGameObject.transform.localScale = new Vector3(selectionScaleSize, selectionScaleSize, selectionScaleSize);
				selectionGameObject.transform.parent = target.transform;
				return;
			}

			// default
			doDestroy (selectionGameObject);
		}
	}

	void doDestroy (Object toDestroy)
	{
		if (toDestroy == null)
		{
			return;
		}
		
		// DestroyImmediate is used in edit mode because edit-mode code cannot rely on delayed
		// Destroy.
		if(Application.isPlaying)
		{
			Destroy(toDestroy);
		}
		else
		{
			DestroyImmediate(toDestroy);
		}
	}
}
