/*
 * Loads public accounts from the system management API and maps its JSON replies to PublicAccount
 * entities. The single-account lookups by id, subscriber, login and registrant all go through
 * GetExternalUserAsync, which authorizes the client and maps one reply. The list methods set the
 * bearer header themselves and map arrays. GetAllWithSubscribersAsync checks search results
 * against the local Subscriber table and pages the matches. The token sits in the HttpClient's
 * DefaultRequestHeaders, so every request made through that instance carries whichever token was
 * set last.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

using Microsoft.Extensions.Configuration;

namespace NorbeNor.Infrastructure.Services;

/// <summary>
/// Get data from Shared Microservice database through an API
/// </summary>
public class PublicAccountService(SysMgmtContext dbContext, NorbeNorContext norbeNorContext, HttpClient httpClient, IConfiguration configuration, ISubscriberService subscriberService) : SystemManagementApiBase(configuration, httpClient), IPublicAccountService
{
    private readonly SysMgmtContext _dbContext = dbContext;
    private readonly NorbeNorContext _norbeNorContext = norbeNorContext;
    private readonly HttpClient _httpClient = httpClient;
    private readonly IConfiguration _configuration = configuration;
    private readonly ISubscriberService _subscriberService = subscriberService;

    /// <summary>
    /// Sends a GET to the given relative url and maps the data block of a successful reply. A null
    /// reply, or one with succeeded false, yields a new PublicAccount with default values rather
    /// than null, so callers must check its fields. A missing accountOrgId or registrantId becomes
    /// 0.
    /// </summary>
    public async Task<PublicAccount> GetExternalUserAsync(string url)
    {
        AddTokenToClient(await GetSysMgmtApiTokenAsync());

        var resp = await _httpClient.GetFromJsonAsyncSafe<ExternalUserResponse>(url);
        if (resp != null && resp.succeeded)
        {
            return new PublicAccount
            {
                PublicAccountId = resp.data!.publicAccountId,
                FkPublicAccountAccountOrgId = resp.data.accountOrgId ?? 0,
                FkPublicAccountRegistrantId = resp.data.registrantId ?? 0,
                FirstName = resp.data.firstName,
                LastName = resp.data.lastName,
                Login = resp.data.login
            };
        }
        else
            return new PublicAccount();
    }

    public async Task<PublicAccount> GetByIdAsync(int id)
    {
        return await GetExternalUserAsync($"/api/externalusers/byid?id={id}");
    }

    public async Task<PublicAccount> GetBySubscriberIdAsync(int subscriberId)
    {
        // When the subscriber lookup returns null, paId is null and the request goes out with an
        // empty id value.
        var paId = (await _subscriberService.GetAsync(subscriberId))?.FkSubscriberIdPublicAccountId;
        return await GetExternalUserAsync($"/api/externalusers/byid?id={paId}");
    }

    public async Task<PublicAccount> GetByLoginAsync(string login)
    {
        return await GetExternalUserAsync($"/api/externalusers/bylogin?login={Uri.EscapeDataString(login)}");
    }

    public async Task<List<PublicAccount>> GetAllAsync(params int?[] voterIds)
    {
        //Convert ids array to comma separated string
        var str = "";
        // OfType<int> drops null ids. For { 3, null, 7 } the loop builds "3,7," and TrimEnd leaves
        // "3,7"; no ids gives an empty ids parameter.
        foreach (int i in voterIds.OfType<int>())
            str = str + i.ToString() + ",";
        str = str.TrimEnd(',');

        // A null token is replaced by an empty string, so a Bearer header is still set, just with
        // no credentials.
        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetSysMgmtApiTokenAsync() ?? string.Empty);
        var resp = await _httpClient.GetFromJsonAsyncSafe<ExternalUsersResponse>($"/api/externalusers/byvoterids?ids={str}");

        if (resp != null && resp.succeeded)
        {
            var ret = new List<PublicAccount>();
            foreach (var i in resp.data)
            {
                ret.Add(new PublicAccount
                {
                    PublicAccountId = i.publicAccountId,
                    FkPublicAccountAccountOrgId = i.accountOrgId ?? 0,
                    FkPublicAccountRegistrantId = i.registrantId ?? 0,
                    FirstName = i.firstName,
                    LastName = i.lastName,
                    Login = i.login
                });
            }

            return ret;
        }
        else
            return new List<PublicAccount>();
    }

    /// <summary>
    /// Keeps only accounts with the given accountOrgId, or all of them when it is 0 or less. It
    /// then returns one page of the accounts that have a local Subscriber row.
    /// </summary>
    public async Task<IEnumerable<PublicAccount>> GetAllWithSubscribersAsync(string searchTerm = "", int accountOrgId = -1, int pageSize = 10, int page = 1)
    {
        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await GetSysMgmtApiTokenAsync() ?? string.Empty);
        var resp = await _httpClient.GetFromJsonAsyncSafe<ExternalUsersResponse>($"/api/externalusers/search?term={searchTerm}");
        var pubs = resp != null && resp.succeeded
                        ? resp.data.Select(i => new PublicAccount
                        {
                            PublicAccountId = i.publicAccountId,
                            FirstName = i.firstName,
                            LastName = i.lastName,
                            Login = i.login,
                            IsAccountDisabled = i.isAccountDisabled,
                            IsVerified = i.isVerified,
                            LastLogin = i.lastLogin,
                            CreatedDatetime = i.createdDatetime,
                            FkPublicAccountAccountOrgId = i.accountOrgId ?? 0,
                            FkPublicAccountRegistrantId = i.registrantId ?? 0,
                            TrackingId = i.trackingId ?? default,
                        }).Where(c => accountOrgId > 0 ? c.FkPublicAccountAccountOrgId == accountOrgId : true)
                        : Array.Empty<PublicAccount>();

        var isPhone = int.TryParse(searchTerm, out int phone);
        if (!isPhone)
        {
            Console.WriteLine($"Pubs Start : {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}");
            searchTerm = searchTerm.Replace("+", "")
                .Replace("(", "")
                .Replace(")", "")
                .Replace(" ", "")
                .Replace("-", "");
        }

        Console.WriteLine($"Pubs End: {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}");

        // pubs is a deferred query, so the API data is mapped and filtered only here, when ToList
        // runs. Distinct relies on PublicAccount's equality.
        var uniquePubs = pubs.Distinct().ToList();

        // The ids of the remaining accounts restrict the Subscriber query. AsEnumerable keeps it
        // deferred, so the database is read only when the joined result is enumerated.
        var subs = _norbeNorContext.Subscriber.Where(x => uniquePubs.Select(x => x.PublicAccountId).Contains(x.FkSubscriberIdPublicAccountId))
                                              .AsNoTracking()
                                              .AsEnumerable();

        // The join yields an account once per matching subscriber, so an account with two
        // subscribers appears twice. Paging applies after the join: page 3 with pageSize 10 skips
        // 20 rows and takes the next 10.
        var join = uniquePubs.Join(subs, a => a.PublicAccountId, b => b.FkSubscriberIdPublicAccountId, (a, b) => a)
                       .Skip((page - 1) * pageSize).Take(pageSize)
                       .AsEnumerable();

        Console.WriteLine($"Subs End: {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}");

        // The result is still lazy: the Subscriber query runs when the caller iterates it, so the
        // context must still be alive at that point.
        return join;
    }

    public async Task<PublicAccount> GetByRegistrantIdAsync(int registrantId)
    {
        return await GetExternalUserAsync($"/api/externalusers/byregistrantid?id={registrantId}");
    }
}
