/*
 * Empty marker type that keys the shared IStringLocalizer<SharedResources> resources.
 */
namespace NorbeNor.Client.Shared
{
    public class SharedResources
    {

    }
}
