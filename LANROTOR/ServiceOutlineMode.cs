namespace LANROTOR
{
	/// <summary>
	/// How a ServiceOutline is used: laid out (Structure task), its content edited (Content task) or
	/// previewed. Preview is not the default value, so the constructor's Mode = Preview runs the
	/// setter and applies the preview switches.
	/// </summary>
	public enum ServiceOutlineMode
	{
		Layout,
		Edit,
		Preview
	}
}
