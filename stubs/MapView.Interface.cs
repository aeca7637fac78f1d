// Stand-in for the shell's MapView.Interface assembly, which can't be had here.
namespace LANNOLOR.Welrilio.MapView.Interface.Interfaces
{
    /// <summary>
    /// Marks a map view that shows database rows.
    /// </summary>
    public interface IDbMapView
    {
    }
}
