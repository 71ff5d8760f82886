namespace GoogleFu
{
	public interface IGoogleFuRow
	{
		/// <summary>
		/// Returns the text in the column named in_colID.
		/// </summary>
		string GetStringData ( string in_colID );
		// DO NOT ADD NEW METHODS HERE
	}
}
