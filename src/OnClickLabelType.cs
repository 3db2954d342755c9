/// <summary>
/// What a tapped OpenURLOnClick label does: open a web address or show a suit.
/// </summary>
public enum OnClickLabelType
{
	OCLT_OpenURL,
	OCLT_SuitSid,
}
