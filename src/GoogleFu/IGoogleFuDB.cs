namespace GoogleFu
{
	public interface IGoogleFuDB
	{
		/// <summary>
		/// Looks up a row by its string key.
		/// </summary>
		IGoogleFuRow GetGenRow ( string in_rowString );
		// DO NOT ADD NEW METHODS HERE
	}
}
