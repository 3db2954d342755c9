using UnityEngine;

/// <summary>
/// Holds the hat worn by a character model. It sits on the model root and puts the hat on the
/// head bone ("Bip001 Head", the bone Character uses as its head); a model without that bone
/// carries the hat on its root.
/// </summary>
public class HatContainer : MonoBehaviour
{
	private GameObject hat;

	/// <summary>
	/// Takes off the current hat and puts on the hat asset named hatResource. "-1" (what
	/// HomeCharacter passes when no hat is equipped), null or an empty name leaves the model
	/// bare. The hat's scale is local to the bone, so it grows with the model: with useScale it is
	/// the given value (the home screen passes the model's scale), otherwise the prefab's own.
	/// </summary>
	public void changeHat(string hatResource, bool useScale, float scale)
	{
		removeHat();

		if (string.IsNullOrEmpty(hatResource) || hatResource == "-1")
		{
			return;
		}

		GameObject prefab = DataFileDownloader.loadHat(hatResource);
		if (prefab == null)
		{
			Debug.Log("hat not found " + hatResource);
			return;
		}

		Transform head = transform.Search("Bip001 Head");
		if (head == null)
		{
			head = transform;
		}

		hat = Instantiate(prefab) as GameObject;
		hat.transform.parent = head;
		hat.transform.localPosition = Vector3.zero;
		hat.transform.localRotation = Quaternion.identity;
		if (useScale)
		{
			hat.transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			hat.transform.localScale = prefab.transform.localScale;
		}
	}

	private void removeHat()
	{
		if (hat != null)
		{
			Destroy(hat);
		}
		hat = null;
	}
}
