/*
 * Prints the input text to the log on send, then clears the field.
 */
using UnityEngine;

public class ChatGongneng : MonoBehaviour
{
	public UIInput input;

	public void OnChatSend()
	{
		string value = input.value;
		MonoBehaviour.print(value);
		input.value = string.Empty;
	}
}
