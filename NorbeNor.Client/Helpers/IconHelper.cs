/*
 * Looks up MudBlazor's filled Material icons by reflection over the public static fields of
 * Icons.Material.Filled, where each field name is an icon name and its value is the icon string.
 * GetFilledIcons returns one icon's value by exact, case-sensitive field name. GetFilledIconList
 * returns every such field as a name and icon pair.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MudBlazor;

namespace NorbeNor.Client.Helpers;

public static class IconHelper
{
    public static string GetFilledIcons(string iconName)
    {
        var iconType = typeof(Icons.Material.Filled);
        var fields = iconType.GetFields(BindingFlags.Static | BindingFlags.Public);

        var fieldInfo = fields.FirstOrDefault(ic => ic.Name == iconName);
        // No matching field, or a null value, gives an empty string rather than null.
        if (fieldInfo == null)
        {
            return string.Empty;
        }

        var iconValue = fieldInfo.GetValue(null);
        if (iconValue == null)
        {
            return string.Empty;
        }

        return iconValue.ToString()!;
    }

    public static List<IconHelperItem> GetFilledIconList()
    {
        List<IconHelperItem>
            iconList = new List<IconHelperItem>(); //Create a new generic list to hold Name, Value pair

        var iconType = typeof(Icons.Material.Filled); //Get type pointing to Icons.Material.Filled
        var fields =
            iconType.GetFields(BindingFlags.Static | BindingFlags.Public); //Return only Static Public fields 

        fields.ToList().ForEach(p =>
            iconList.Add(new IconHelperItem { Name = p.Name, Icon = (string)p.GetValue(null)! }));
        //Populate iconList with data

        return iconList;
    }

    /// <summary>
    /// Pairs a field name with that field's icon value.
    /// </summary>
    public class IconHelperItem
    {
        public string Name { get; set; } = null!;

        public string Icon { get; set; } = null!;
    }
}
