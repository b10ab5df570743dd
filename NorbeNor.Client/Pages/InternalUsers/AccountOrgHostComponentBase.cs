/*
 * Base class for internal-user pages. It loads session state, works out which account orgs the
 * user may pick, and then hands off to the derived page's LoadData. On init it reads system
 * settings and the stored internal account from session storage. With no account, it asks
 * TokenService for the user id and stores it under "authenticatedUserId". With an account, it sets
 * the org filter to the account's own org and fills AvailableOrgs from the full org list according
 * to the vendor and state flags. The remaining helpers fetch orgs and category system values, and
 * turn a system value into display text according to its value type.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Microsoft.Extensions.Localization;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Client.Shared;


namespace NorbeNor.Client.Pages.InternalUsers;

public abstract class AccountOrgHostComponentBase : IdComponentBase
{
    [CascadingParameter] public MainLayout Layout { get; set; } = null!;

    protected SystemSettings SystemSettings { get; private set; } = new();

    /// <summary>
    /// Stays -1 until an account is found in session; it then holds the account's org id, and
    /// OnFilterOrgValueChanged replaces it with the user's pick.
    /// </summary>
    protected int FilteredAccountOrgId { get; set; } = -1;

    protected bool IsLoading { get; private set; } = false;

    protected InternalAccountWithAccountOrg InternalAccount { get; private set; } = new();

    /// <summary>
    /// Stays empty for an account that is neither vendor nor state, and when no account is stored.
    /// </summary>
    protected List<AccountOrg> AvailableOrgs { get; private set; } = new();

    protected abstract Task LoadData();

    /// <summary>
    /// Virtual so a derived page can supply the account another way; the base version reads the
    /// "internalAccount" session key.
    /// </summary>
    protected virtual async Task<InternalAccountWithAccountOrg?> GetInternalAccountAsync()
    {
        return await SessionStorage.GetItemAsync<InternalAccountWithAccountOrg>("internalAccount");
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            IsLoading = true;

            // Get the current system settings
            SystemSettings = (await SessionStorage.GetItemAsync<SystemSettings>("systemSettings"))!;

            var internalAccount = await GetInternalAccountAsync();
            if (null == internalAccount)
            {
                // Not logged in yet, try to get the userid from the token
                await TokenService.NeedToLogin();
                // Kept on the layout as a string; the parsed number is what goes to session
                // storage below.
                Layout.CurrentInternalUserId = await TokenService.GetUserIdFromToken();
                if (!string.IsNullOrEmpty(Layout.CurrentInternalUserId))
                {
                    var userId = 0;
                    // A non-numeric id is stored as 0, e.g. "abc" → 0; "42" → 42.
                    if (!int.TryParse(Layout.CurrentInternalUserId, out userId)) userId = 0;
                    // User reads this same key as int? and compares it with its route Id.
                    await SessionStorage.SetItemAsync("authenticatedUserId", userId);
                }
            }
            else
            {
                // Get the current user's account
                InternalAccount = internalAccount;

                // Set the account org id
                FilteredAccountOrgId = InternalAccount.AccountOrgId;

                var allOrgs = await GetAccountOrgsAsync();

                // Set the available account orgs
                switch (InternalAccount.IsVendor)
                {
                    case true:
                        // If the current user is a vendor, they can access all orgs
                        AvailableOrgs = allOrgs;
                        break;
                    default:
                    {
                        // State users get every org whose IsVendor is not true, so null and false
                        // both count as non-vendor.
                        if (true == InternalAccount.IsState)
                        {
                            // If the current user is a state, they can access all orgs except vendor orgs
                            AvailableOrgs = allOrgs.Where(c => c.IsVendor != true).ToList();
                        }

                        break;
                    }
                }
            }

            // Runs in both branches; when no account was stored, InternalAccount is still the
            // empty default instance.
            await LoadData();
            // If anything above throws, IsLoading stays true, as the page's data is incomplete, and
            // the user is told that loading failed.
            IsLoading = false;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            // SharedLoc and Snackbar come from the base class; the raw exception goes only to the
            // console.
            Snackbar.Add(SharedLoc["SomethingWentWrong"], Severity.Error);
        }
    }

    protected void OnFilterOrgValueChanged(int selectedOrgId)
    {
        // Only updates the filter; nothing is reloaded here, so the page must react to the new
        // value itself.
        FilteredAccountOrgId = selectedOrgId;
    }

    protected async Task<List<AccountOrg>> GetAccountOrgsAsync()
    {
        // A null result becomes an empty list, so callers can enumerate without a null check.
        return await HttpClient.GetFromJsonAsyncSafe<List<AccountOrg>>("/api/account-org/get-all")
               ?? new List<AccountOrg>();
    }

    protected async Task<List<SystemValueWithFK>> GetSystemValues(string categoryName)
    {
        // categoryName is appended as the last path segment exactly as passed.
        return await HttpClient.GetFromJsonAsyncSafe<List<SystemValueWithFK>>("/api/system-value/get-all-by-category-name/" + categoryName)
               ?? new List<SystemValueWithFK>();
    }

    /// <summary>
    /// Returns a fresh blank value rather than null. E.g. id 0 → blank without searching; id 7 with
    /// no match → blank; id 7 matched → that entry.
    /// </summary>
    protected static SystemValueWithFK GetSystemValueOrDefaultById(List<SystemValueWithFK> systemValues, int id)
    {
        var none = new SystemValueWithFK {InternalName = string.Empty, ExternalName = string.Empty};
        if (id <= 0) return none;
        // With duplicate ids the first match in list order wins.
        var systemValue = systemValues.Where(x => x.SystemValueId == id).FirstOrDefault();
        return systemValue ?? none;
    }

    protected static string GetSystemValueAsString(SystemValueWithFK systemValue)
    {
        string? response = null;
        // Chooses the field by value-type name. E.g. "int" with IntValue 5 → "5"; an unknown type
        // name, or "varchar" with a null VarcharValue, → empty string.
        if (systemValue.ValueTypeInternalName == "varchar")
            response = systemValue.VarcharValue;
        else if (systemValue.ValueTypeInternalName == "int")
            response = systemValue.IntValue.ToString();
        else if (systemValue.ValueTypeInternalName == "bit") response = systemValue.BitValue.ToString();

        return response ?? string.Empty;
    }
}
