/*
 * Maps a region record onto two typed properties. The constructor passes no name to the base
 * class.
 */
namespace NDOTest
{
	public class Region : NDO.ActiveRecord
	{
		public Region()
		{
		}
	
		public int RegionID
		{
			get { return (int)this["RegionID"]; }
			set { this["RegionID"] = value; }
		}
		public string Description
		{
			// The key here is "RegionDescription", not the property name, and _Description uses
			// the same key.
			get { return (string)this["RegionDescription"]; }
			set { this["RegionDescription"] = value; }
		}

		public NDO.Condition _RegionID
		{
			get { return base.NewCondition("RegionID");}
		}
		public NDO.Condition _Description
		{
			get { return base.NewCondition("RegionDescription");}
		}
	}
}
