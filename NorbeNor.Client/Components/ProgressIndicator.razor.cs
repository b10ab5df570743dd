/*
 * A full-screen dark overlay with an indeterminate spinner, visible only while IsProcessing is
 * true. Parents call Action to wrap async work so the overlay shows for its duration.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace NorbeNor.Client.Components
{
    public class ProgressIndicator : ComponentBase
    {
        bool _isProcessing = false;

        public bool IsProcessing
        {
            get => _isProcessing;
            // Calls StateHasChanged on every set so the overlay appears or hides without the
            // caller triggering a render.
            set
            {
                _isProcessing = value;
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudOverlay>(0);
            builder.AddAttribute(1, "Visible", IsProcessing);
            builder.AddAttribute(2, "DarkBackground", true);
            builder.AddAttribute(3, "ZIndex", 9999);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudProgressCircular>(5);
                content.AddAttribute(6, "Color", Color.Secondary);
                content.AddAttribute(7, "Indeterminate", true);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The finally block clears the flag whether the action completes or throws. The exception
        /// is not caught and reaches the caller.
        /// </summary>
        public async Task Action(Func<Task> action)
        {
            try
            {
                IsProcessing = true;
                await action.Invoke();
                IsProcessing = false;

            }
            finally
            {
                IsProcessing = false;
            }
        }
    }
}
