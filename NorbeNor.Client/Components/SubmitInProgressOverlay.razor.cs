/*
 * Shows a dark full-screen MudOverlay holding a small fixed-size paper card, with a bold caption
 * above an indeterminate spinner, while IsVisible is true. The render tree is built by hand, so
 * the integer sequence numbers must stay fixed for each source position for Blazor's diffing to
 * match elements between renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components;
public class SubmitInProgressOverlay : ComponentBase
{
	[Parameter] public bool IsVisible { get; set; }
	[Parameter] public string Text { get; set; }

	[Inject] IStringLocalizer<SharedResources> SharedLoc { get; set; }

	protected override Task OnInitializedAsync()
	{
		// Text is assigned after parameters are first set, so any Text a parent passes at first
		// render is replaced by the localized saving message.
		Text = SharedLoc["SavingDots"];
		return base.OnInitializedAsync();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudOverlay>(0);
		builder.AddComponentParameter(1, "DarkBackground", true);
		builder.AddComponentParameter(2, "Visible", IsVisible);
		// Visibility changes raised by the overlay are written only to the local IsVisible; no
		// callback tells the parent.
		builder.AddComponentParameter(3, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(overlayContent =>
		{
			overlayContent.OpenComponent<MudPaper>(5);
			overlayContent.AddComponentParameter(6, "Height", "100px");
			overlayContent.AddComponentParameter(7, "Width", "125px");
			// The nested fragments place the caption and spinner inside the paper, and the paper
			// inside the overlay.
			overlayContent.AddAttribute(8, "ChildContent", (RenderFragment)(paperContent =>
			{
				paperContent.OpenElement(9, "div");
				paperContent.AddAttribute(10, "class", "d-flex flex-column align-center p-5");
				paperContent.OpenElement(11, "b");
				paperContent.AddAttribute(12, "class", "my-2");
				paperContent.AddContent(13, Text);
				paperContent.CloseElement();
				paperContent.OpenComponent<MudProgressCircular>(15);
				paperContent.AddComponentParameter(16, "Color", Color.Default);
				paperContent.AddComponentParameter(17, "Indeterminate", true);
				paperContent.CloseComponent();
				paperContent.CloseElement();
			}));
			overlayContent.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
