/*
 * Result wrapper holding a list of menu items, which can nest through Children.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class GetMenuItemResult
{
    public List<MenuItem> Data { get; set; } = null!;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;

    public class MenuItem
    {
        public int Id { get; set; } = 0;
        public int SystemId { get; set; } = 0;

        [Obsolete("DO NOT USE - Use localization via LocalizedNameIdentifier")]
        public string Name { get; set; } = null!;
        /// <summary>
        /// Computed from the obsolete Name, so Name must still be filled: Name "Reports" gives
        /// "MenuItem-Reports", and a null Name gives just "MenuItem-".
        /// </summary>
        public string LocalizedNameIdentifier { get => "MenuItem-" + Name; }
        public int? ParentId { get; set; } = null;
        public string? UrlPathLocation { get; set; } = null;
        public string? Icon { get; set; } = null;

        [Obsolete("DO NOT USE - Use localization via LocalizedToolTipIdentifier")]
        public string ToolTip { get; set; } = null!;
        /// <summary>
        /// Same scheme: ToolTip "Help" gives "MenuItem-Help".
        /// </summary>
        public string LocalizedToolTipIdentifier { get => "MenuItem-" + ToolTip; }
        /// <summary>
        /// Null by default; set a list to nest items under this one.
        /// </summary>
        public List<MenuItem>? Children { get; set; } = null;
    }
}
