namespace BasicForms
{
	/// <summary>
	/// The icon a message box shows (WpfMsgBox, FrmMsgBox); Information is the default.
	/// </summary>
	public enum MsgBoxIcon
	{
		Information,
		Error,
		Warning,
		OK,
		Question
	}

	/// <summary>
	/// Where a message box opens: centred over its owner, or at the top left of the screen.
	/// </summary>
	public enum MsgBoxLocation
	{
		Center,
		TopLeft
	}
}
