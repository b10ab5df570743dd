/*
 * Loads the subscriber for the RegistrantId parameter when the page initializes. It first awaits
 * TokenService.NeedToLogin, then reads the internal account from session storage under the key
 * internalAccount. After that it requests the subscriber from the API by registrant id.
 * _subscriber stays null unless the response is 200 OK. Any exception is written to the console
 * and shown as an error snackbar, and _loading is cleared in every case.
 */
using System.Net;
using System.Net.Http.Json;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Client.Pages.InternalUsers;

public partial class SubscriberAlerts: IdComponentBase
{
    [Parameter]
    public int RegistrantId { get; set; }
    
    public Subscriber? _subscriber;
    public bool _loading = false;
    private InternalAccountWithAccountOrg? _internalAccount;
    public int PublicAccountId = 0;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _loading = true;
            await TokenService.NeedToLogin();
            
            _internalAccount = (await SessionStorage.GetItemAsync<InternalAccountWithAccountOrg>(
                "internalAccount"))!;
            
            var response = await HttpClient.GetAsync("/api/subscriber/get-by-reg-id/" + RegistrantId);
            if (response is { IsSuccessStatusCode: true, StatusCode: HttpStatusCode.OK })
            {
                _subscriber = await response.Content.ReadFromJsonAsync<Subscriber>();
            }
            
        }
        catch (Exception ex)
        {
            Console.WriteLine("ON INIT: " + ex);
            Snackbar.Add(SharedLoc["SomethingWentWrong"], MudBlazor.Severity.Error);
        }
        finally
        {
            _loading = false;
        }
    }
}
