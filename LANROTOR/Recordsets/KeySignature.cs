namespace LANROTOR.Recordsets
{
	/// <summary>
	/// The key of a hymn or tune: the major keys round the circle of fifths, then the minor keys.
	/// Globals.KeySignatureToString gives each its written form ("F#", "Bb", "C#m").
	/// </summary>
	public enum KeySignature
	{
		Unknown,
		C, G, D, A, E, B, FSharp, CSharp, F, BFlat, EFlat, AFlat, DFlat, GFlat, CFlat,
		AMinor, EMinor, BMinor, FSharpMinor, CSharpMinor, GSharpMinor, DSharpMinor, ASharpMinor,
		DMinor, GMinor, CMinor, FMinor, BFlatMinor, EFlatMinor, AFlatMinor
	}
}
