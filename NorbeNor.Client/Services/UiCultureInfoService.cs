using System.Globalization;
using Blazored.LocalStorage;

namespace NorbeNor.Client;

/// <summary>
/// Keeps the interface language in local storage; a new one takes effect by reloading the app,
/// which applies the stored culture before it starts.
/// </summary>
public class UiCultureInfoService(ILocalStorageService localStorage, NavigationManager navigationManager)
{
    public const string CultureKey = "culture";

    public async Task SetCurrentCultureAsync(string culture)
    {
        if (string.IsNullOrEmpty(culture) || culture == CultureInfo.CurrentCulture.Name)
            return;

        await localStorage.SetItemAsync(CultureKey, culture);
        navigationManager.NavigateTo(navigationManager.Uri, forceLoad: true);
    }

    /// <summary>
    /// Applies the stored culture, or "en" when none is stored, as the selector offers only "en" and "es".
    /// </summary>
    public static void Apply(string? culture)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(string.IsNullOrEmpty(culture) ? "en" : culture);
    }
}
