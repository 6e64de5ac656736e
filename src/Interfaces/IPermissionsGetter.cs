/*
 * Contract for asking the platform for location permission.
 */
namespace MonAAC.Interfaces
{
    public interface IPermissionsGetter
    {
        // Location permissions
        bool GetLocationPermission();
    }
}
