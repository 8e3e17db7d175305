using UnityEngine;

/// <summary>
/// Handles all user input throughout the scene -- such as mouse and keyboard interactions. 
/// Tied closely into the GameManager class.
/// </summary>
public class InputController : MonoBehaviour
{
	public static InputController instance;
	public bool allowInput = true;

	private Model lastSelectedObject;

	void Start()
	{
		instance = this;
		allowInput = true;
	}

	#region Selection Handlers
	private void HandlePurchasableSelection(IPurchasable purchasable)
	{
		GameManager.instance.DisplayUI(purchasable);
	}

	private void HandleTransmittableSelection(ITransmittable transmittable)
	{
		transmittable.HandleClick();
	}
	#endregion

	private void UpdateSelection()
	{
		// Selection fires on mouse release, not press.
		if (Input.GetMouseButtonUp(0))
		{
			// Raycast from the mouse position given the main camera.
			RaycastHit2D rayHit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition));

			if (rayHit.collider != null)
			{
				// Retrieved the hit object.
				Model hitObject = rayHit.collider.GetComponent<Model>();

				// If it wasn't a model, we don't care.
				if (hitObject == null)
				{
					return;
				}

				// If an object was selected before, clear it.
				if (lastSelectedObject != null)
				{
					ClearSelectedObject();
				}

				// Otherwise, store this object as the last one clicked on.
				if (hitObject != null && hitObject.data != null)
				{
					lastSelectedObject = hitObject;
				}
				else
				{
					Debug.Log("Hit " + rayHit.collider.gameObject.name + " but encountered a null");
				}

				// Route selected components for more processing.
				IPurchasable purchasableSelected = hitObject.data as IPurchasable;

				if (purchasableSelected != null)
				{
					HandlePurchasableSelection(purchasableSelected);
				}

				ITransmittable transmittableSelected = hitObject.data as ITransmittable;

				if (transmittableSelected != null)
				{
					HandleTransmittableSelection(transmittableSelected);
				}
			}
		}
	}

	// Called to clear currently selected objects within the simulation.
	private void ClearSelectedObject()
	{
		if (lastSelectedObject != null)
		{
			lastSelectedObject = null;
		}
	}

	private void HandleKeyboardInput()
	{
	}

	private void HandleMouseInput()
	{
		UpdateSelection();
	}

	void Update()
	{
		if (allowInput)
		{
			HandleKeyboardInput();
			HandleMouseInput();
		}
	}
}
