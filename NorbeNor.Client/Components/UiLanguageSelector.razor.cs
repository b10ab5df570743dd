/*
 * Wraps LanguageSelector: it passes in the current culture name as the selection and hands every
 * chosen culture to UiCultureInfoService to apply.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;

namespace NorbeNor.Client.Components;

public class UiLanguageSelector : ComponentBase
{
	[Inject] private UiCultureInfoService UiCultureInfoService { get; set; }
	/// <summary>
	/// Declared async void so it fits the Action&lt;string&gt; callback; LanguageSelector does not
	/// wait for the culture change to finish.
	/// </summary>
	private async void ApplySelectedCultureAsync(string selectedCulture)
	{
		await UiCultureInfoService.SetCurrentCultureAsync(selectedCulture);    
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<LanguageSelector>(0);
		builder.AddComponentParameter(1, "LanguageChanged", new Action<string>(ApplySelectedCultureAsync));
		// The culture name is read again on each render.
		builder.AddComponentParameter(2, "SelectedLanguage", CultureInfo.CurrentCulture.Name);
		builder.CloseComponent();
	}
}
