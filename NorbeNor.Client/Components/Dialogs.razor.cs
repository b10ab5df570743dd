/*
 * Two MudBlazor dialog components. YesNoDialog closes with Ok(true) on submit or cancels outright.
 * YesNoCancelDialog closes with Ok(true) or Ok(false), and lets a callback from the caller decide
 * whether cancelling goes ahead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components
{
    public partial class YesNoDialog
    {
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = null!;
        [Parameter]
        public MarkupString ContentText { get; set; }

        [Inject]
        private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

        private void Submit()
        {
            MudDialog.Close(DialogResult.Ok(true));
        }

        private void Cancel() => MudDialog.Cancel();
    }

    public partial class YesNoCancelDialog
    {
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = null!;
        [Parameter]
        public MarkupString ContentText { get; set; }

        [Parameter]
        public Func<Task<bool>> CancelClick { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

        private void Yes() => MudDialog.Close(DialogResult.Ok(true));

        /// <summary>
        /// No closes with an Ok result, not a cancel, so callers tell it apart from Yes only by the
        /// boolean value.
        /// </summary>
        private void No() => MudDialog.Close(DialogResult.Ok(false));

        private async Task Cancel()
        {
            var doCancel = await CancelClick.Invoke();

            // Only a false result from CancelClick cancels the dialog; true leaves it open.
            if (!doCancel)
            {
                MudDialog.Cancel();
            }
        }
    }
}
