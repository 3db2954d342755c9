// Stand-ins for the IMGUI text editor used to copy text, GUIContent and the system copy buffer
// (kept in memory).
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent() { text = string.Empty; }
		public GUIContent(string text) { this.text = text; }
	}

	public sealed class GUIUtility
	{
		public static string systemCopyBuffer = string.Empty;
	}

	public class TextEditor
	{
		int selectStart;
		int selectEnd;

		public GUIContent content = new GUIContent();

		/// <summary>Getting focus selects the whole text.</summary>
		public void OnFocus()
		{
			selectStart = 0;
			selectEnd = content.text.Length;
		}

		/// <summary>Puts the selected text into the system copy buffer.</summary>
		public void Copy()
		{
			if (selectStart == selectEnd) return;
			int from = System.Math.Min(selectStart, selectEnd);
			int to = System.Math.Min(System.Math.Max(selectStart, selectEnd), content.text.Length);
			GUIUtility.systemCopyBuffer = content.text.Substring(from, to - from);
		}
	}
}
