/*
 * Holds the language chosen in a selector offering English and Spanish by culture code.
 */
using Blazored.SessionStorage;

namespace NorbeNor.Client.Components;

public partial class LanguageSelector
{
    [Inject]
    protected ISessionStorageService SessionStorage { get; set; } = null!;
    
    public string _selectedLanguage = null!;
    
    /// <summary>
    /// Keys are culture codes and values are the names shown to the user.
    /// </summary>
    public Dictionary<string, string> Languages = new Dictionary<string, string>
    {
        { "en", "English"},
        { "es", "Español"}
    };

    [Parameter]
    public string SelectedLanguage
    {
        get => _selectedLanguage;
        // Every set stores the value and then invokes LanguageChanged if one is set, including
        // when the parent passes the parameter.
        set
        {
            _selectedLanguage = value;
            LanguageChanged?.Invoke(value);
        }
    }
    
    [Parameter]
    public Action<string> LanguageChanged { get; set; } = null!;
}
