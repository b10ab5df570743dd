/*
 * Serves an anonymous password-reset page that takes the account type and email from the query
 * string, looks up that account to show its holder's name, and posts the entered password to a
 * reset endpoint. The numeric type chooses the path in both steps: 0 uses the public-account
 * endpoints and 1 uses the internal-account ones. Any other type skips both the lookup and the
 * submission. OnInitializedAsync must set model.Type before GetUserName reads it, and the
 * validators and SavePassword then share that same model.
 */
using NorbeNor.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using System.Security.Cryptography;
using System.Web;
using System.Diagnostics;
using NorbeNor.Domain.Models.SystemManagementApi;

namespace NorbeNor.Client.Pages;

[AllowAnonymous]
[Route("/resetpassword")]
[Layout(typeof(MainLayout))]
public partial class ResetPassword : ComponentBase
{
    [Inject]
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    [Inject]
    private IStringLocalizer<ResetPassword> Loc { get; set; } = null!;

    private PublicAccount publicAccount;
    private InternalAccount internalAccount;
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private HttpClient httpClient { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    private bool _loading = true;
    private bool _resettingPw = false;
    private bool _resetPasswordResultModalVisible = false;
    private MudForm editForm = null!;
    private ResetPasswordBody model = new ResetPasswordBody();

    protected override async Task OnInitializedAsync()
    {
        _loading = true;

        var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
        var query = HttpUtility.ParseQueryString(uri.Query);
        // A missing type becomes -1, which neither lookup nor save handles. A non-numeric value
        // such as "abc" makes int.Parse throw.
        model.Type = int.Parse(query["type"] ?? "-1");
        model.Email = query["email"] ?? string.Empty;
        model.Name = await GetUserName();

        _loading = false;
    }

    private async Task<string> GetUserName()
    {
        string name = string.Empty;

        // Any type other than 0 or 1 returns an empty name without a request.
        switch (model.Type)
        {
            case 0:
                // Escaping keeps an email containing characters such as '/' or '+' inside a single
                // path segment. If the lookup yields null, the name stays empty.
                publicAccount = await httpClient.GetFromJsonAsyncSafe<PublicAccount>("/api/public-account/get-by-login/" + Uri.EscapeDataString(model.Email));
                if (publicAccount is not null)
                    name = string.Format(SharedLoc["FirstLastNameFormat"], publicAccount.FirstName ?? string.Empty, publicAccount.LastName ?? string.Empty).Trim();
                break;
            case 1:
                internalAccount = await httpClient.GetFromJsonAsyncSafe<InternalAccount>("/api/internal-account/get-by-login/" + Uri.EscapeDataString(model.Email));
                if (internalAccount is not null)
                    name = string.Format(SharedLoc["FirstLastNameFormat"], internalAccount.FirstName ?? string.Empty, internalAccount.LastName ?? string.Empty).Trim();
                break;
            default:
                break;
        }

        return name;
    }

    private async Task SavePassword()
    {
        _resettingPw = true;
        try
        {
            // Validate runs the form's field checks, and the request is sent only when every check
            // passes.
            await editForm.Validate();
            if (editForm.IsValid)
            {
                switch (model.Type)
                {
                    case 0:
                        publicAccount?.PasswordHash = HashPassword(model.NewPassword);
                        // The result modal opens only when ReportReset sees a success status.
                        _resetPasswordResultModalVisible = ReportReset(await httpClient.PostAsJsonAsync("/api/reset-password/reset-password-external/", model));
                        break;
                    case 1:
                        internalAccount?.PasswordHash = HashPassword(model.NewPassword);
                        _resetPasswordResultModalVisible = ReportReset(await httpClient.PostAsJsonAsync("/api/reset-password/reset-password-internal/", model));
                        break;
                    default:
                        break;
                }
            }
        }
        catch (Exception ex)
        {

            // Any exception from validation or the request is logged to both outputs and shown to
            // the user as a generic error snackbar.
            Console.WriteLine(ex);
            Debug.WriteLine(ex);
            Snackbar.Add(SharedLoc["SomethingWentWrong"], Severity.Error);
        }
        finally
        {
            // Clearing the flag in finally re-enables saving even after a failed attempt.
            _resettingPw = false;
        }

    }

    /// <summary>
    /// True when the server reset the password; a refused reset is said so and shows no success.
    /// </summary>
    private bool ReportReset(HttpResponseMessage response)
    {
        // IsSuccessStatusCode covers only 2xx responses, so a 400 shows the error snackbar and
        // returns false.
        if (!response.IsSuccessStatusCode)
            Snackbar.Add(SharedLoc["SomethingWentWrong"], Severity.Error);
        return response.IsSuccessStatusCode;
    }

    /// <summary>
    /// MudBlazor reads a null return as valid and a string as the error text. For example, "abc12"
    /// has five characters and gets PasswordMinLength.
    /// </summary>
    private string ValidateNewPassword(string newPassword)
    {
        if (string.IsNullOrEmpty(newPassword))
        {
            return Loc["PasswordRequired"];
        }
        if (newPassword.Length < 6)
        {
            return Loc["PasswordMinLength"];
        }

        return null;
    }

    private string ValidateConfirmPassword(string confirmPassword)
    {
        if (string.IsNullOrEmpty(confirmPassword))
        {
            return Loc["ConfirmPasswordRequired"];
        }
        // The confirmation is checked against the current NewPassword with an exact,
        // case-sensitive match.
        if (confirmPassword != model.NewPassword)
        {
            return Loc["PasswordsDoNotMatch"];
        }

        return null;
    }

    /// <summary>
    /// Derives 20 bytes with PBKDF2-SHA256 over 20000 iterations using a new 24-byte random salt.
    /// It returns "iterations:salt:hash" with Base64 parts of 32 and 28 characters. Because the
    /// salt is random, the same password gives a different string on each call.
    /// </summary>
    public static string HashPassword(string password)
    {
        int saltSize = 24;
        int hashSize = 20;
        int iterations = 20000;
        var salt = RandomNumberGenerator.GetBytes(saltSize);
        var pbkdf2 = new Rfc2898DeriveBytes(password, salt, iterations, HashAlgorithmName.SHA256);
        var hash = pbkdf2.GetBytes(hashSize);
        return iterations + ":" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
    }
}
