namespace ELLEDEX.DataConditions.GenericDataConditionComparers
{
	public enum IsComparer
	{
		Is,
		IsNot
	}

	public enum HasComparer
	{
		Has,
		HasNot
	}

	//	the compare value of conditions that compare nothing
	public enum VoidComparer
	{
		None
	}
}
