/*
 * Lets an internal user pick a data file type, see earlier imports of that type in a grid, and
 * upload and process new files. Choosing a type in the select runs LoadGridData, which fetches the
 * imports for that type and converts their times. The "create new" overlay has two steps:
 * UploadFile reads the browser file into a string, posts it, and keeps the returned import in
 * _lastImportedFileImport; HandleProcessFileClick(0) then asks the server to convert that import,
 * and grid rows call the same handler with their own id. The handlers set shared flags, and
 * BuildRenderTree reads them on each render to show spinners, overlays and button states.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Components;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Pages.InternalUsers
{
    /// <summary>
    /// The int constraint means only numeric ids match this page, and Id is sent as
    /// InternalAccountId on upload.
    /// </summary>
    [Route("/internal-user/{Id:int}/file-upload")]
    public class FileUpload : AccountOrgHostComponentBase
    {
        [Inject] private IStringLocalizer<FileUpload> Loc { get; set; } = null!;

        /// <summary>
        /// The render method reads these public flags; _loading disables the type select and swaps
        /// the grid for a spinner while LoadGridData runs.
        /// </summary>
        public bool _loading = false;
        public List<FileImport> _gridData = new List<FileImport>();
        public bool _createNewModalVisible = false;
        public bool _uploading = false;
        public bool _processing = false;

        /// <summary>
        /// Compared against SystemValueWithFK.InternalName to choose the API sub-path in
        /// GetSubUrlType and the per-type upload setting in BuildRenderTree.
        /// </summary>
        public const string FileTypeAlert = "file-type-alert";
        public const string FileTypeBallot = "file-type-ballot";
        public const string FileTypeRegistrant = "file-type-registrant";
        public const string FileTypeElection = "file-type-election";

        /// <summary>
        /// SVG path markup handed to MudIcon and MudButton as icon strings; CircleIcon draws the
        /// status dots in the grid.
        /// </summary>
        private const string CircleIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2z\"/>";
        private const string CloudUploadIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>";

        /// <summary>
        /// _uploadDisabled stops a second upload in the same overlay session after a server reply.
        /// _processFileDisabled starts true and is cleared only when an upload returns a valid
        /// format.
        /// </summary>
        public bool _uploadDisabled = false;
        public string _uploadMessage = "";
        public bool _processFileResultModalVisible = false;
        public string _processFileResultMessage = "";
        /// <summary>
        /// _processFileResultModalVisible is only reset by ResetNewForm here; the result message is
        /// shown inside the upload overlay instead.
        /// </summary>
        public bool _processFileDisabled = true;

        public List<SystemValueWithFK> _fileTypes = new List<SystemValueWithFK>();
        /// <summary>
        /// Holds the server's reply to the last upload, so the overlay's process button (id 0)
        /// knows which import to convert.
        /// </summary>
        public FileImport? _lastImportedFileImport;
        public SystemValueWithFK? _selectedFileType;

        /// <summary>
        /// Only the list of file types is loaded up front; the grid stays empty until a type is
        /// chosen.
        /// </summary>
        protected override async Task LoadData()
        {
            _fileTypes = await GetSystemValues("data-file-types");
        }

        /// <summary>
        /// Converts each row's times in place with Layout.ConvertDate. A null ConversionDatetime
        /// stays null because it is checked first, but UploadedDatetime is always converted.
        /// </summary>
        private void AdjustTimeToSystemTime(List<FileImport>? gridData)
        {
            if (gridData != null && gridData.Count > 0) // If we don't have any results, no need to continue
            {
                foreach (FileImport fileImport in gridData) // Adjust all upload and conversion times to the system timezone
                {
                    fileImport.UploadedDatetime = Layout.ConvertDate(fileImport.UploadedDatetime).Value;
                    fileImport.ConversionDatetime = fileImport.ConversionDatetime == null ? null : Layout.ConvertDate(fileImport.ConversionDatetime).Value;
                }
            }
        }
        /// <summary>
        /// Maps the selected type to the segment used in the upload and process URLs. For example,
        /// FileTypeBallot gives "ballot", so the upload goes to
        /// /api/file-import/upload-ballot-data. A null selection or any other internal name gives
        /// an empty string.
        /// </summary>
        private string GetSubUrlType()
        {
            string url = string.Empty;
            if (_selectedFileType?.InternalName == FileTypeAlert)
                url = "alert";
            else if (_selectedFileType?.InternalName == FileTypeBallot)
                url = "ballot";
            else if (_selectedFileType?.InternalName == FileTypeRegistrant)
                url = "registrant";

            return url;
        }
        /// <summary>
        /// Reads the whole browser file into memory as UTF-8 text and posts it as JSON. It then
        /// sets the overlay message and decides whether the process button is enabled.
        /// </summary>
        private async Task UploadFile(IBrowserFile file)
        {
            _uploadMessage = "";
            _uploading = true;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                // OpenReadStream rejects files larger than the given byte limit (2048000), and the
                // resulting exception is shown through the catch block below.
                await using (var fileStream = file.OpenReadStream(2048000L))
                    await fileStream.CopyToAsync(memoryStream);
                // The copy leaves the position at the end, so it must be rewound before the
                // StreamReader reads, or the text would be empty.
                memoryStream.Position = 0;
                StreamReader reader = new StreamReader(memoryStream, System.Text.Encoding.UTF8);
                string uploadedFile = reader.ReadToEnd();


                UploadFile upload = new UploadFile()
                {
                    UploadedFile = uploadedFile,
                    InternalAccountId = this.Id,
                    UploadedBy = "NorbeNor_Manual",
                    DataFileType = _selectedFileType?.InternalName ?? string.Empty,
                    TrackingId = InternalAccount.SystemTrackingId
                };
                string url = GetSubUrlType();
                var resp = await HttpClient.PostAsJsonAsync("/api/file-import/upload-" + url + "-data", upload);
                // Kept in _lastImportedFileImport even when the format is invalid; the process
                // button stays disabled in that case, so it is not used.
                FileImport? fileImport = _lastImportedFileImport = await resp.Content.ReadFromJsonAsync<FileImport>();
                if (fileImport != null && fileImport.IsValidFormat == true)
                {
                    _uploadMessage = Loc["UploadSuccessMessage"];
                    _processFileDisabled = false;
                }
                else
                {
                    // Messages are rendered as MarkupString so the <br /> tags work, which is why
                    // the server text is HTML-encoded before being inserted.
                    _uploadMessage = $"{Loc["AnErrorOccurred"]}:<br /><br />{WebUtility.HtmlEncode(fileImport?.FormatErrorMessage)}";
                    _processFileDisabled = true;
                }
                // After any server reply the upload control is locked until ResetNewForm runs for
                // the next "create new".
                _uploadDisabled = true;
            }
            catch (Exception e)
            {
                // On an exception the upload control is re-enabled so the user can try another
                // file, and processing stays blocked.
                _uploadMessage = $"{Loc["FollowingErrorOccurred"]}: {WebUtility.HtmlEncode(e.Message)}";
                _uploadDisabled = false;
                _processFileDisabled = true;
            }
            finally
            {
                this._uploading = false;
            }
        }

        /// <summary>
        /// Sets _loading, runs preAction, and then fetches the grid for the selected type. Running
        /// preAction first lets callers change the selection or close the overlay before the
        /// request is built. A null response becomes an empty list, and the render shows "no
        /// results".
        /// </summary>
        private async Task LoadGridData(Action? preAction = null)
        {
            _loading = true;
            preAction?.Invoke();
            // Only checked in debug builds; callers are expected to have set a type, either
            // through preAction or an earlier selection.
            Debug.Assert(_selectedFileType != null);
            this._gridData = await HttpClient.GetFromJsonAsyncSafe<List<FileImport>>($"/api/file-import/get-by-type/{_selectedFileType.InternalName}") ?? new List<FileImport>();
            AdjustTimeToSystemTime(this._gridData);
            _loading = false;
        }

        /// <summary>
        /// The selection is stored inside preAction so the fetch URL already uses the newly chosen
        /// type.
        /// </summary>
        public Task HandleFileTypeChanged(SystemValueWithFK selected)
            => LoadGridData(() => _selectedFileType = selected);

        /// <summary>
        /// Clears messages and flags left over from an earlier upload before showing the overlay.
        /// </summary>
        public void HandleCreateNewClick(MouseEventArgs e)
        {
            ResetNewForm();
            _createNewModalVisible = true;
        }

        /// <summary>
        /// Closes the overlay and reloads the grid so the newly uploaded import appears.
        /// </summary>
        public Task HandleCreateNewDoneClick(MouseEventArgs e)
            => LoadGridData(() => _createNewModalVisible = false);

        /// <summary>
        /// Posts to the process endpoint for the current type with the row's id, or with
        /// _lastImportedFileImport's id when 0 is passed. It reads back the updated import to build
        /// a message.
        /// </summary>
        public async Task HandleProcessFileClick(int fileImportId = 0)
        {
            // Grid rows call this with their own id; only id 0, the modal's file, needs an upload
            // in this page session. It is only checked in debug builds.
            Debug.Assert(fileImportId != 0 || _lastImportedFileImport != null);
            _processing = true;
            _processFileResultMessage = "";
            _processFileDisabled = false;
            try
            {
                string url = GetSubUrlType();
                // The sub-path comes from the current selection, and the grid only lists imports
                // of that type, so a row's id and the URL type agree.
                var resp = await HttpClient.PostAsJsonAsync($"/api/file-import/process-{url}-data/{(fileImportId != 0 ? fileImportId : _lastImportedFileImport.FileImportId)}", 0);
                FileImport? fileImport = await resp.Content.ReadFromJsonAsync<FileImport>();
                // Success and a reported conversion failure both disable the button, so the same
                // file is not sent again from the overlay. Any other reply gets a generic error.
                if (fileImport!= null && fileImport.IsConversionSuccessful == true)
                {
                    _processFileResultMessage = Loc["FileProcessedSuccessfully"];
                    _processFileDisabled = true;
                }
                else if (fileImport != null && fileImport.IsConversionFailed == true)
                {
                    _processFileResultMessage = $"{Loc["AnErrorOccurred"]}:<br /><br />{WebUtility.HtmlEncode(fileImport.ConversionErrorMessage)}";
                    _processFileDisabled = true;
                }
                else
                {
                    _processFileResultMessage = $"{Loc["AnErrorOccurred"]}.";
                    _processFileDisabled = true;
                }

            }
            catch (Exception e)
            {
                _processFileResultMessage = $"{Loc["FollowingErrorOccurred"]}: {WebUtility.HtmlEncode(e.Message)}";
                _processFileDisabled = false;
                _processFileDisabled = false;
            }
            finally
            {
                _processing = false;
                // Reloads the grid whether processing succeeded or not, so the status icons and
                // row buttons reflect the server's new state.
                await LoadGridData();
            }
        }

        /// <summary>
        /// Puts the overlay back to its starting state: no messages, upload enabled, processing
        /// disabled until a valid upload.
        /// </summary>
        private void ResetNewForm()
        {
            _uploading = false;
            _processing = false;
            _uploadDisabled = false;
            _uploadMessage = "";
            _processFileResultModalVisible = false;
            _processFileResultMessage = "";
            _processFileDisabled = true;
        }

        /// <summary>
        /// Builds the page by hand: a header row with the type select and optional "create new"
        /// button, then a spinner, empty text or the grid, then the upload overlay and a page-level
        /// processing overlay.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h3");
            builder.AddContent(1, (string)Loc["FileUpload"]);
            builder.CloseElement();

            builder.OpenComponent<MudStack>(2);
            builder.AddComponentParameter(3, "Row", true);
            builder.AddComponentParameter(4, "Class", "mb-3");
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudSelect<SystemValueWithFK>>(0);
                stackBuilder.AddComponentParameter(1, "Disabled", _loading);
                stackBuilder.AddComponentParameter(2, "Label", (string)Loc["FileType"]);
                stackBuilder.AddComponentParameter(3, "Value", _selectedFileType);
                stackBuilder.AddComponentParameter(4, "Placeholder", (string)SharedLoc["PleaseSelect"]);
                stackBuilder.AddComponentParameter(5, "Variant", Variant.Outlined);
                stackBuilder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<SystemValueWithFK>(this, HandleFileTypeChanged));
                stackBuilder.AddComponentParameter(7, "ChildContent", (RenderFragment)(selectBuilder =>
                {
                    // Each option carries the whole SystemValueWithFK as its value and shows
                    // VarcharValue as its text.
                    foreach (SystemValueWithFK item in _fileTypes)
                    {
                        selectBuilder.OpenComponent<MudSelectItem<SystemValueWithFK>>(0);
                        selectBuilder.AddComponentParameter(1, "Value", item);
                        selectBuilder.AddComponentParameter(2, "ChildContent", (RenderFragment)(itemBuilder => itemBuilder.AddContent(0, item.VarcharValue)));
                        selectBuilder.CloseComponent();
                    }
                }));
                stackBuilder.CloseComponent();

                stackBuilder.OpenComponent<MudSpacer>(8);
                stackBuilder.CloseComponent();

                // The create button appears only when a type is selected and SystemSettings allows
                // uploads for it. An election selection, or any type not listed here, never shows
                // the button.
                bool canUpload = _selectedFileType != null
                    && ((_selectedFileType.InternalName == FileTypeAlert && SystemSettings.AllowUploadAlert)
                        || (_selectedFileType.InternalName == FileTypeBallot && SystemSettings.AllowUploadBallot)
                        || (_selectedFileType.InternalName == FileTypeRegistrant && SystemSettings.AllowUploadRegistrant));
                if (canUpload)
                {
                    stackBuilder.OpenComponent<MudButton>(9);
                    stackBuilder.AddComponentParameter(10, "Variant", Variant.Filled);
                    stackBuilder.AddComponentParameter(11, "Color", Color.Surface);
                    stackBuilder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCreateNewClick));
                    stackBuilder.AddComponentParameter(13, "Disabled", _selectedFileType == null);
                    stackBuilder.AddComponentParameter(14, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, (string)SharedLoc["CreateNew"])));
                    stackBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            if (_loading)
            {
                builder.OpenComponent<MudProgressCircular>(6);
                builder.AddComponentParameter(7, "Color", Color.Default);
                builder.AddComponentParameter(8, "Indeterminate", true);
                builder.CloseComponent();
            }
            else
            {
                // An empty list (including after a failed fetch) shows the "no results" text
                // instead of the grid.
                if (!(_gridData.Count > 0))
                {
                    builder.OpenComponent<MudText>(9);
                    builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, (string)SharedLoc["NoResultsToShow"])));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MudDataGrid<FileImport>>(11);
                    builder.AddComponentParameter(12, "Items", (IEnumerable<FileImport>)_gridData);
                    builder.AddComponentParameter(13, "SortMode", SortMode.Multiple);
                    builder.AddComponentParameter(14, "Height", "750px");
                    builder.AddComponentParameter(15, "FixedHeader", true);
                    builder.AddComponentParameter(16, "Columns", (RenderFragment)(gridBuilder =>
                    {
                        // AddPropertyColumn uses sequence, sequence+1 and sequence+2, so the
                        // starts step by three (0, 3, 6, 9, 12) and the next column begins at 15.
                        AddPropertyColumn(gridBuilder, 0, x => x.FileImportId, SharedLoc["Id"]);
                        AddPropertyColumn(gridBuilder, 3, x => x.Filepath, SharedLoc["Path"]);
                        AddPropertyColumn(gridBuilder, 6, x => x.Filename, SharedLoc["Filename"]);
                        AddPropertyColumn(gridBuilder, 9, x => x.UploadedBy, Loc["UploadedBy"]);
                        AddPropertyColumn(gridBuilder, 12, x => x.UploadedDatetime, Loc["UploadedDate"]);

                        gridBuilder.OpenComponent<TemplateColumn<FileImport>>(15);
                        gridBuilder.AddComponentParameter(16, "Title", (string)Loc["ValidFormatQ"]);
                        gridBuilder.AddComponentParameter(17, "CellStyle", "text-align: center");
                        // Format status: null shows a neutral icon, true success, and false an
                        // error icon whose tooltip is FormatErrorMessage.
                        gridBuilder.AddComponentParameter(18, "CellTemplate", (RenderFragment<CellContext<FileImport>>)(context => cellBuilder =>
                            AddStatusIcon(cellBuilder, context.Item.IsValidFormat, context.Item.FormatErrorMessage)));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<TemplateColumn<FileImport>>(19);
                        gridBuilder.AddComponentParameter(20, "Title", (string)Loc["ConversionSuccessfulQ"]);
                        gridBuilder.AddComponentParameter(21, "CellStyle", "text-align: center");
                        gridBuilder.AddComponentParameter(22, "CellTemplate", (RenderFragment<CellContext<FileImport>>)(context => cellBuilder =>
                            AddStatusIcon(cellBuilder, context.Item.IsConversionSuccessful, context.Item.ConversionErrorMessage)));
                        gridBuilder.CloseComponent();

                        gridBuilder.OpenComponent<TemplateColumn<FileImport>>(23);
                        gridBuilder.AddComponentParameter(24, "CellStyle", "text-align: center");
                        gridBuilder.AddComponentParameter(25, "CellTemplate", (RenderFragment<CellContext<FileImport>>)(context => cellBuilder =>
                        {
                            // A row gets a process button only when its format is valid and
                            // conversion has not succeeded yet, meaning not yet run (null) or
                            // failed (false).
                            if (context.Item.IsValidFormat == true && context.Item.IsConversionSuccessful != true)
                            {
                                cellBuilder.OpenComponent<MudButton>(0);
                                cellBuilder.AddComponentParameter(1, "Variant", Variant.Filled);
                                cellBuilder.AddComponentParameter(2, "Color", Color.Surface);
                                // The lambda captures this row's item, so each button sends its
                                // own FileImportId rather than 0.
                                cellBuilder.AddComponentParameter(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleProcessFileClick(context.Item.FileImportId)));
                                cellBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, (string)Loc["ProcessFile"])));
                                cellBuilder.CloseComponent();
                            }
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                // The overlay is rendered even when hidden; Visible decides whether it shows, and
                // VisibleChanged writes the new state back into _createNewModalVisible.
                builder.OpenComponent<MudOverlay>(17);
                builder.AddComponentParameter(18, "DarkBackground", true);
                builder.AddComponentParameter(19, "Visible", _createNewModalVisible);
                builder.AddComponentParameter(20, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _createNewModalVisible = value));
                builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(overlayBuilder =>
                {
                    overlayBuilder.OpenComponent<MudPaper>(0);
                    overlayBuilder.AddComponentParameter(1, "Class", "pa-15 overflow-x-auto");
                    overlayBuilder.AddComponentParameter(2, "MinWidth", "800px");
                    overlayBuilder.AddComponentParameter(3, "MaxWidth", "1000px");
                    overlayBuilder.AddComponentParameter(4, "MaxHeight", "700px");
                    overlayBuilder.AddComponentParameter(5, "ChildContent", (RenderFragment)(paperBuilder =>
                    {
                        paperBuilder.OpenElement(0, "h2");
                        paperBuilder.AddAttribute(1, "align-center");
                        paperBuilder.AddAttribute(2, "class", "mb-2");
                        paperBuilder.AddContent(3, (string)Loc["FileUpload"]);
                        paperBuilder.AddContent(4, " - ");
                        // Relies on a type being selected, which opening the overlay through the
                        // create button requires.
                        paperBuilder.AddContent(5, _selectedFileType!.VarcharValue);
                        paperBuilder.CloseElement();

                        paperBuilder.OpenComponent<MudFileUpload<IBrowserFile>>(6);
                        // Fires UploadFile when the user picks a file; _uploadDisabled locks the
                        // control after a server reply.
                        paperBuilder.AddComponentParameter(7, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, UploadFile));
                        paperBuilder.AddComponentParameter(8, "Disabled", _uploadDisabled);
                        paperBuilder.AddComponentParameter(9, "ActivatorContent", (RenderFragment)(templateBuilder =>
                        {
                            templateBuilder.OpenComponent<MudButton>(0);
                            templateBuilder.AddComponentParameter(2, "Variant", Variant.Filled);
                            templateBuilder.AddComponentParameter(3, "Color", Color.Primary);
                            templateBuilder.AddComponentParameter(4, "StartIcon", CloudUploadIcon);
                            templateBuilder.AddComponentParameter(6, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, (string)Loc["UploadFile"])));
                            templateBuilder.CloseComponent();
                        }));
                        paperBuilder.CloseComponent();

                        paperBuilder.OpenComponent<MudText>(10);
                        paperBuilder.AddComponentParameter(11, "Align", Align.Center);
                        paperBuilder.AddComponentParameter(12, "Class", "mt-5");
                        // Cast to MarkupString so the HTML in the message renders; the dynamic
                        // parts were encoded when the message was built.
                        paperBuilder.AddComponentParameter(13, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, (MarkupString)_uploadMessage)));
                        paperBuilder.CloseComponent();

                        paperBuilder.OpenComponent<MudText>(14);
                        paperBuilder.AddComponentParameter(15, "Class", "mt-5");
                        paperBuilder.AddComponentParameter(16, "Align", Align.Center);
                        paperBuilder.AddComponentParameter(17, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, (MarkupString)_processFileResultMessage)));
                        paperBuilder.CloseComponent();

                        paperBuilder.OpenElement(18, "div");
                        paperBuilder.AddAttribute(19, "class", "d-flex mt-10");
                        paperBuilder.OpenComponent<MudSpacer>(20);
                        paperBuilder.CloseComponent();

                        paperBuilder.OpenComponent<MudButton>(21);
                        paperBuilder.AddComponentParameter(22, "Class", "px-15 mr-5");
                        paperBuilder.AddComponentParameter(23, "Disabled", _processFileDisabled);
                        paperBuilder.AddComponentParameter(24, "Variant", Variant.Filled);
                        paperBuilder.AddComponentParameter(25, "Color", Color.Tertiary);
                        // Passing 0 makes HandleProcessFileClick use the import returned by the
                        // last upload.
                        paperBuilder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleProcessFileClick(0)));
                        paperBuilder.AddComponentParameter(27, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            // Shows an inline spinner next to the label while a process request is
                            // running.
                            if (_processing)
                            {
                                buttonBuilder.OpenComponent<MudProgressCircular>(0);
                                buttonBuilder.AddComponentParameter(1, "Class", "ms-n1 mr-3");
                                buttonBuilder.AddComponentParameter(2, "Size", Size.Small);
                                buttonBuilder.AddComponentParameter(3, "Indeterminate", true);
                                buttonBuilder.CloseComponent();
                            }
                            buttonBuilder.AddContent(4, (string)Loc["ProcessFile"]);
                        }));
                        paperBuilder.CloseComponent();

                        paperBuilder.OpenComponent<MudButton>(28);
                        paperBuilder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleCreateNewDoneClick));
                        paperBuilder.AddComponentParameter(30, "Class", "pl-15 pr-15");
                        paperBuilder.AddComponentParameter(31, "Variant", Variant.Filled);
                        paperBuilder.AddComponentParameter(32, "Color", Color.Tertiary);
                        paperBuilder.AddComponentParameter(33, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(0, (string)SharedLoc["Done"])));
                        paperBuilder.CloseComponent();

                        paperBuilder.OpenComponent<MudSpacer>(34);
                        paperBuilder.CloseComponent();
                        paperBuilder.CloseElement();
                    }));
                    overlayBuilder.CloseComponent();

                    // Sits inside the overlay content so the "uploading" cover shows over the
                    // upload dialog while UploadFile runs.
                    overlayBuilder.OpenComponent<SubmitInProgressOverlay>(6);
                    overlayBuilder.AddComponentParameter(7, "IsVisible", _uploading);
                    overlayBuilder.AddComponentParameter(8, "Text", (string)Loc["Uploading"]);
                    overlayBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                // Page-level cover shown during any processing, whether started from a grid row or
                // from the overlay.
                builder.OpenComponent<SubmitInProgressOverlay>(22);
                builder.AddComponentParameter(23, "IsVisible", _processing);
                builder.AddComponentParameter(24, "Text", (string)Loc["Processing"]);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Adds one PropertyColumn bound to the given expression and uses three consecutive
        /// sequence numbers, so callers must space their starts at least three apart.
        /// </summary>
        private static void AddPropertyColumn<TProperty>(RenderTreeBuilder builder, int sequence, Expression<Func<FileImport, TProperty>> property, string title)
        {
            builder.OpenComponent<PropertyColumn<FileImport, TProperty>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Property", property);
            builder.AddComponentParameter(sequence + 2, "Title", title);
            builder.CloseComponent();
        }

        /// <summary>
        /// Maps a nullable status to a colour and tooltip. null gives Surface and "Incomplete",
        /// true gives Success with the shared success text, and false gives Error with the row's
        /// own error message as the tooltip.
        /// </summary>
        private void AddStatusIcon(RenderTreeBuilder builder, bool? status, string? errorMessage)
        {
            Color color = status == null ? Color.Surface : status == true ? Color.Success : Color.Error;
            string? title = status == null ? (string)Loc["Incomplete"] : status == true ? (string)SharedLoc["Success"] : errorMessage;

            builder.OpenComponent<MudIcon>(0);
            builder.AddComponentParameter(1, "Icon", CircleIcon);
            builder.AddComponentParameter(2, "Class", "mr-2 mt-1 mud-icon-xsmall");
            builder.AddComponentParameter(3, "Color", color);
            builder.AddComponentParameter(4, "Title", title);
            builder.CloseComponent();
        }
    }
}
