namespace ImporterWrapper
{
	/// <summary>
	/// The DCF importer for a device of unknown kind: it copies what the card holds like CIDCFImporterWrapper.
	/// </summary>
	public class CIUnKnownImporterWrapper : CIDCFImporterWrapper
	{
		public CIUnKnownImporterWrapper()
		{
		}
	}
}
