namespace LorraVik.Core.Models
{
	/// <summary>
	/// Device position in degrees. Longtitude keeps the callers' spelling.
	/// </summary>
	public class Location
	{
		public double Latitude { get; set; }
		public double Longtitude { get; set; }
	}
}
