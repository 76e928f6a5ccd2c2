namespace LANROTOR.Property_Pages
{
	/// <summary>
	/// The choice made on PageActivationOptions; Unknown when no option is chosen.
	/// </summary>
	public enum ActivationOption
	{
		Unknown,
		Internet,
		Phone,
		Later,
		Unneccessary,
		Cancel
	}
}
