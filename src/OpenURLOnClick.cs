/*
 * Handles clicks on a label: it finds the link text at the hit point and either opens it as a URL
 * or, for OCLT_SuitSid, parses it as an equipment template id and passes that template's localized
 * name to SanguoPlayer.RENRELIODebug.
 */
using UnityEngine;

public class OpenURLOnClick : MonoBehaviour
{
	public OnClickLabelType type;
	
	/// <summary>
	/// Notification sent by BoxCollider when a mouse click event occurs.
	/// </summary>
	
	void OnClick ()
	{
		UILabel lbl = GetComponent<UILabel>();
		if (lbl != null)
		{
			string word = lbl.GetUrlAtPosition(UICamera.lastHit.point);
			if (!string.IsNullOrEmpty(word))
			{
			
				if(type == OnClickLabelType.OCLT_OpenURL)
				{
					Application.OpenURL(word);
				}
				else if(type == OnClickLabelType.OCLT_SuitSid)
				{
					EquipTemplate etp = EquipTemplate.getTemplate(int.Parse(word));
					SanguoPlayer.RENRELIODebug(LocalizationLoader.getNS(int.Parse(etp.name)));
				}

			}
		}
	}
}
