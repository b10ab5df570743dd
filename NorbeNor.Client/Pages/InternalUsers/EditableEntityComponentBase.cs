/*
 * A generic base for a Blazor page that lists entities of one type from a server API and creates,
 * edits and deletes them through modal dialogs. Subclasses supply the API path segments and fill
 * in hooks: what to load when the edit dialog opens, which object to post, and how to clear their
 * own fields. Create and edit share one dialog, and IsCreate chooses whether a save posts to the
 * "add" or the "update" route. Delete uses a separate dialog that holds the chosen id. Each save
 * or delete attempt reloads Entities from the server.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.Diagnostics;
using System.Net.Http.Json;

namespace NorbeNor.Client.Pages.InternalUsers;

public abstract class EditableEntityComponentBase<TEntity> : AccountOrgHostComponentBase where TEntity : new()
{
    /// <summary>
    /// These two values form the list URL; for example, "users" and "all" give /api/users/all.
    /// RootApiPath alone prefixes the add, update and delete routes.
    /// </summary>
    protected abstract string RootApiPath { get; }
    protected abstract string RefreshEntitiesEndpoint { get; }

    protected List<TEntity> Entities { get; private set; } = [];

    protected bool ShowDisabledFilter { get; set; } = false;

    protected bool IsSaving { get; private set; } = false;
    protected bool IsCreate { get; private set; } = false;
    protected bool IsEditModalVisible { get; set; } = false;
    protected MudForm EditEntityForm { get; set; } = null!;

    protected bool IsDeleting { get; private set; } = false;
    private int? IdForDelete { get; set; }
    protected bool DeleteModalVisible { get; set; } = false;
    protected virtual string DeleteApiEndpoint { get; } = string.Empty;

    protected async Task RefreshEntities()
    {
        // A null result becomes an empty list, so Entities is never null after a refresh.
        Entities = await HttpClient.GetFromJsonAsyncSafe<List<TEntity>>($"/api/{RootApiPath}/{RefreshEntitiesEndpoint}") ?? [];
    }

    protected override async Task LoadData()
    {
        await RefreshEntities();
    }

    protected async Task OnCreateClickAsync()
    {
        // IsCreate is set before the hook runs, so the hook can read which mode the dialog is
        // opening in. The dialog becomes visible only after the hook finishes.
        IsCreate = true;
        await OnCreateClickBehaviorAsync();
        IsEditModalVisible = true;
    }

    protected async Task OnEditClickAsync(int id)
    {
        IsCreate = false;
        await OnEditClickBehaviorAsync(id);
        IsEditModalVisible = true;
    }

    protected abstract Task OnCreateClickBehaviorAsync();
    protected abstract Task OnEditClickBehaviorAsync(int id);

    /// <summary>
    /// This check runs only after the form's own validation passes. When it returns false, nothing
    /// is posted and the dialog stays open without a message.
    /// </summary>
    protected virtual bool IsValidForSave() => true;

    protected async Task OnEditSubmitAsync()
    {
        Debug.Assert(EditEntityForm != null);
        IsSaving = true;
        try
        {
            // The form must be validated before IsValid is read here.
            await EditEntityForm.Validate();
            if (EditEntityForm.IsValid && IsValidForSave())
            {
                object entityToSave = GetObjectForEditSubmit();
                string postUrl = IsCreate ? "add" : "update";
                // The list is reloaded after every post, so it shows what the server holds; a save
                // the server refuses keeps the dialog open with its input and says so.
                var response = await HttpClient.PostAsJsonAsync($"api/{RootApiPath}/{postUrl}", entityToSave);
                await RefreshEntities();
                if (!response.IsSuccessStatusCode)
                {
                    Snackbar.Add(SharedLoc["SomethingWentWrong"], Severity.Error);
                    return;
                }
                IsEditModalVisible = false;
                ResetEditFields();
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so the dialog stays open and finally still
            // clears IsSaving.
            Console.WriteLine(ex);
            Debug.WriteLine(ex);
        }
        finally
        {
            IsSaving = false;
        }
    }

    protected abstract object GetObjectForEditSubmit();

    protected void OnCreateEditCancel(MouseEventArgs c)
    {
        IsEditModalVisible = false;
        ResetEditFields();
    }

    protected void ResetEditFields()
    {
        // Create mode and the delete id are reset before the subclass clears its own fields.
        IsCreate = true;
        IdForDelete = null;
        ResetEditFieldsBehavior();
    }

    protected abstract void ResetEditFieldsBehavior();

    protected void OnDeleteClick(int id)
    {
        // OnDeleteSubmitAsync takes no parameter, so the id is held here until the user confirms
        // or cancels.
        IdForDelete = id;
        DeleteModalVisible = true;
    }

    protected async Task OnDeleteSubmitAsync()
    {
        Debug.Assert(IdForDelete.HasValue);
        IsDeleting = true;
        try
        {
            // IdForDelete is not cleared after a successful delete; it stays set until cancel or
            // ResetEditFields. A delete the server refuses keeps the dialog open and says so.
            var response = await HttpClient.DeleteAsync($"api/{RootApiPath}/delete/{IdForDelete}");
            await RefreshEntities();
            if (!response.IsSuccessStatusCode)
            {
                Snackbar.Add(SharedLoc["SomethingWentWrong"], Severity.Error);
                return;
            }
            DeleteModalVisible = false;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            Debug.WriteLine(ex);
        }
        finally
        {
            IsDeleting = false;
        }
    }

    protected void OnDeleteCancel(MouseEventArgs c)
    {
        // Clearing the id means a submit without a fresh delete click trips the assert in
        // OnDeleteSubmitAsync.
        IdForDelete = null;
        DeleteModalVisible = false;
    }
}
