// Stand-in for the outside System Management API, which this machine cannot reach. It serves the
// endpoints NorbeNor's Infrastructure calls, computing each answer from the system-management
// tables (sysmgmt.sql) through the project's SysMgmtContext. Tokens are HS256 JWTs whose "sub" is
// the account id; the service login is checked against the vault's NORBENOR-API-Password and user
// logins against the stored PBKDF2 hash.
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Azure.Security.KeyVault.Secrets;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Enums;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Data;

AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);
var config = builder.Configuration;
builder.Services.AddDbContext<SysMgmtContext>(o => o.UseNpgsql(config["SysMgmtConnectionString"]));
var app = builder.Build();

const string ServiceLogin = "notify-svc@mailhost.example";
var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["TokenSigningKey"]!));
var tokens = new JsonWebTokenHandler();

IResult Answer(object? data) => Results.Json(new { data, messages = Array.Empty<string>(), succeeded = data is not null });
IResult Refuse(string message, int status = 200) => Results.Json(new { data = (object?)null, messages = new[] { message }, succeeded = false }, statusCode: status);

string Token(string sub, string account, DateTime expires) => tokens.CreateToken(new SecurityTokenDescriptor
{
    Subject = new ClaimsIdentity([new Claim("sub", sub), new Claim("account", account)]),
    Expires = expires,
    SigningCredentials = new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256)
});

// The account a valid token names ("internal", "public" or "service") and its id, else null.
async Task<(string Account, int Id)?> ReadToken(string? token)
{
    if (string.IsNullOrEmpty(token)) return null;
    var result = await tokens.ValidateTokenAsync(token, new TokenValidationParameters
    {
        IssuerSigningKey = signingKey, ValidateIssuer = false, ValidateAudience = false
    });
    return result.IsValid && int.TryParse(result.Claims["sub"].ToString(), out var id) ? (result.Claims["account"].ToString()!, id) : null;
}

// ResetPassword.razor.cs's hash: "iterations:salt:hash", PBKDF2-SHA256, 24-byte salt, 20-byte hash.
string HashPassword(string password)
{
    var salt = RandomNumberGenerator.GetBytes(24);
    return $"20000:{Convert.ToBase64String(salt)}:{Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, salt, 20000, HashAlgorithmName.SHA256, 20))}";
}
bool PasswordMatches(string? stored, string password)
{
    var parts = stored?.Split(':');
    if (parts is not { Length: 3 } || !int.TryParse(parts[0], out var iterations)) return false;
    var hash = Convert.FromBase64String(parts[2]);
    var computed = Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(parts[1]), iterations, HashAlgorithmName.SHA256, hash.Length);
    return CryptographicOperations.FixedTimeEquals(hash, computed);
}

object InternalUser(InternalAccount a) => new
{
    Id = a.InternalAccountId, a.FirstName, a.LastName, a.IsMfaEnabled, Email = a.Login, OrganizationId = a.FkInternalAccountAccountOrgId,
    ApiKey = a.ApiKey?.ToString(), OrganizationName = a.FkInternalAccountAccountOrg.InternalName, IsVendorOrganization = a.FkInternalAccountAccountOrg.IsVendor,
    a.IsAccountDisabled, PasswordExiredDate = a.PasswordExpirationDate, a.FkInternalAccountAccountOrg.IsCounty, a.FkInternalAccountAccountOrg.IsState, a.Login
};
ExternalUser ExternalUser(PublicAccount p) => new()
{
    publicAccountId = p.PublicAccountId, firstName = p.FirstName, lastName = p.LastName, login = p.Login, isAccountDisabled = p.IsAccountDisabled,
    isVerified = p.IsVerified, lastLogin = p.LastLogin, createdDatetime = p.CreatedDatetime, accountOrgId = p.FkPublicAccountAccountOrgId,
    registrantId = p.FkPublicAccountRegistrantId, trackingId = p.TrackingId
};
ApiSystemSetting ApiSetting(SystemSetting s)
{
    var dataType = s.IntValue is not null ? DataTypes.Int : s.VarcharValue is not null ? DataTypes.Varchar : DataTypes.Bit;
    return new ApiSystemSetting
    {
        id = s.SystemSettingId, internalName = s.InternalName, externalName = s.ExternalName, systemId = s.FkSystemSettingSystemId,
        type = dataType.ToString(), dataType = (int)dataType, isEnabled = s.IsSettingEnabled,
        value = dataType switch { DataTypes.Int => s.IntValue.ToString(), DataTypes.Varchar => s.VarcharValue, _ => s.BitValue.ToString() }
    };
}
ExternalUserSetting UserSetting(SystemPublicAccountSetting s) => new()
{
    id = s.SystemPublicAccountSettingId, externalSettingId = s.FkSystemPublicAccountSettingPublicAccountSystemSettingId,
    externalSettingInternalName = s.FkSystemPublicAccountSettingPublicAccountSystemSetting.InternalName,
    externalSettingExternalName = s.FkSystemPublicAccountSettingPublicAccountSystemSetting.ExternalName,
    publicAccountId = s.FkSystemPublicAccountSettingPublicAccountId, intValue = s.IntValue, varcharValue = s.VarcharValue, bitValue = s.BitValue
};
async Task<List<int>> PermissionIds(SysMgmtContext db, int userId, int systemId)
{
    var roleIds = await db.SystemUserRole.Where(r => r.FkSystemUserRoleInternalAccountId == userId && r.ExpirationDate > DateTime.UtcNow)
        .Select(r => (int?)r.FkSystemUserRoleSystemRoleId)
        .Union(db.InternalAccountRole.Where(r => r.FkInternalAccountRoleInternalAccountId == userId).Select(r => r.FkInternalAccountRoleSystemRoleId))
        .ToListAsync();
    return await db.SystemRolePermission.Where(rp => roleIds.Contains(rp.FkSystemRolePermissionSystemRoleId))
        .Select(rp => rp.FkSystemRolePermissionSystemPermission).Where(p => p.FkSystemPermissionSystemId == systemId)
        .Select(p => p.SystemPermissionId).Distinct().ToListAsync();
}
IQueryable<InternalAccount> InternalAccounts(SysMgmtContext db) => db.InternalAccount.Include(a => a.FkInternalAccountAccountOrg);
IQueryable<SystemPublicAccountSetting> UserSettings(SysMgmtContext db) => db.SystemPublicAccountSetting.Include(s => s.FkSystemPublicAccountSettingPublicAccountSystemSetting);

app.MapPost("/api/tokens", async (TokenRequest login, SysMgmtContext db) =>
{
    (string Account, int Id)? who = null;
    if (login.username == ServiceLogin)
    {
        var password = (await new SecretClient(new Uri($"https://{config["Keyvault"]}.vault.azure.net/"), new()).GetSecretAsync("NORBENOR-API-Password")).Value.Value;
        if (login.password == password) who = ("service", 0);
    }
    else if (await db.InternalAccount.FirstOrDefaultAsync(a => a.Login == login.username && !a.IsAccountDisabled) is { } staff && PasswordMatches(staff.PasswordHash, login.password))
        who = ("internal", staff.InternalAccountId);
    else if (await db.PublicAccount.FirstOrDefaultAsync(p => p.Login == login.username && !p.IsAccountDisabled) is { } voter && PasswordMatches(voter.PasswordHash, login.password))
        who = ("public", voter.PublicAccountId);
    if (who is null) return Refuse("Invalid login or password.", StatusCodes.Status401Unauthorized);

    var expires = DateTime.UtcNow.AddMinutes(config.GetValue<int>("TokenMinutes"));
    return Answer(new SystemManagementBearerTokenData { token = Token(who.Value.Id.ToString(), who.Value.Account, expires), refreshToken = Guid.NewGuid().ToString("N"), refreshTokenExpiryTime = expires });
});

app.MapGet("/api/systems/getbyinternalname", async (string systemname, SysMgmtContext db) =>
    Answer(await db.System.Where(s => s.InternalName == systemname).Select(s => new SystemsResult { id = s.SystemId, name = s.InternalName, publicName = s.PublicName }).FirstOrDefaultAsync()));

app.MapGet("/api/organizations", async (SysMgmtContext db) => Answer(await db.AccountOrg.OrderBy(o => o.AccountOrgId).Select(o => new Organization
{
    id = o.AccountOrgId, internalName = o.InternalName, externalName = o.ExternalName, isCounty = o.IsCounty, isVendor = o.IsVendor,
    isState = o.IsState, externalIdentifier = o.ExternalIdentifier, formattedIdentifier = o.FormattedIdentifier
}).ToListAsync()));

app.MapGet("/api/internalusers/bylogin", async (string login, SysMgmtContext db) =>
    await InternalAccounts(db).FirstOrDefaultAsync(a => a.Login == login) is { } a ? Answer(InternalUser(a)) : Refuse("User not found."));
app.MapGet("/api/internalusers/{id:int}", async (int id, SysMgmtContext db) =>
    await InternalAccounts(db).FirstOrDefaultAsync(a => a.InternalAccountId == id) is { } a ? Answer(InternalUser(a)) : Refuse("User not found."));
app.MapGet("/api/internalusers/{userId:int}/permissions/{systemId:int}", async (int userId, int systemId, SysMgmtContext db) =>
{
    var ids = await PermissionIds(db, userId, systemId);
    return Answer(await db.SystemPermission.Where(p => ids.Contains(p.SystemPermissionId)).Select(p => new PermissionResult { Id = p.SystemPermissionId, Name = p.PermissionName }).ToListAsync());
});

// Menu items of the system that need no permission or one the user holds, as a tree; "{userId}"
// in a stored path stands for the user's id.
app.MapGet("/api/menuitems/getbyuserid/{userId:int}/{systemId:int}", async (int userId, int systemId, SysMgmtContext db) =>
{
    var permissionIds = await PermissionIds(db, userId, systemId);
    var items = await db.SystemMenuItem.Where(m => m.FkSystemMenuItemSystemId == systemId
            && (m.FkSystemMenuItemSystemPermissionId == null || permissionIds.Contains(m.FkSystemMenuItemSystemPermissionId.Value)))
        .OrderBy(m => m.SystemMenuItemId).ToListAsync();
    List<object>? Children(int? parentId)
    {
        var children = items.Where(m => m.FkSystemMenuItemSystemMenuItemIdParent == parentId).Select(m => (object)new
        {
            Id = m.SystemMenuItemId, SystemId = m.FkSystemMenuItemSystemId, Name = m.InternalDisplayName, ParentId = m.FkSystemMenuItemSystemMenuItemIdParent,
            UrlPathLocation = m.UrlPathLocation?.Replace("{userId}", userId.ToString()), m.Icon, ToolTip = m.Tooltip, Children = Children(m.SystemMenuItemId)
        }).ToList();
        return children.Count > 0 ? children : null;
    }
    return Answer(Children(null) ?? []);
});

app.MapGet("/api/externalusers/byid", async (int? id, SysMgmtContext db) =>
    await db.PublicAccount.FirstOrDefaultAsync(p => p.PublicAccountId == id) is { } p ? Answer(ExternalUser(p)) : Refuse("User not found."));
app.MapGet("/api/externalusers/bylogin", async (string login, SysMgmtContext db) =>
    await db.PublicAccount.FirstOrDefaultAsync(p => p.Login == login) is { } p ? Answer(ExternalUser(p)) : Refuse("User not found."));
app.MapGet("/api/externalusers/byregistrantid", async (int id, SysMgmtContext db) =>
    await db.PublicAccount.FirstOrDefaultAsync(p => p.FkPublicAccountRegistrantId == id) is { } p ? Answer(ExternalUser(p)) : Refuse("User not found."));
app.MapGet("/api/externalusers/byvoterids", async (string ids, SysMgmtContext db) =>
{
    var registrantIds = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    return Answer((await db.PublicAccount.Where(p => registrantIds.Contains(p.FkPublicAccountRegistrantId)).ToListAsync()).Select(ExternalUser).ToList());
});
app.MapGet("/api/externalusers/search", async (string? term, SysMgmtContext db) =>
{
    var t = (term ?? "").ToLower();
    return Answer((await db.PublicAccount.Where(p => p.FirstName!.ToLower().Contains(t) || p.LastName!.ToLower().Contains(t) || p.Login!.ToLower().Contains(t))
        .ToListAsync()).Select(ExternalUser).ToList());
});
app.MapPost("/api/externalusers/updateemail", async (EmailUpdateBody body, SysMgmtContext db) =>
{
    var account = await db.PublicAccount.FindAsync(body.id);
    var usable = account is not null && !string.IsNullOrWhiteSpace(body.newEmailAddress)
        && !await db.PublicAccount.AnyAsync(p => p.Login == body.newEmailAddress && p.PublicAccountId != body.id);
    if (usable)
    {
        account!.Login = body.newEmailAddress;
        await db.SaveChangesAsync();
    }
    return new EmailUpdateReturn { data = usable, messages = usable ? [] : ["That e-mail address cannot be used."], succeeded = usable };
});

// Sets the new password of the account whose login is the body's e-mail, stored as a hash; a
// refused reset answers with an error status.
async Task<IResult> ResetPassword<T>(ResetPasswordBody body, SysMgmtContext db, T? account, Action<T, string> setHash) where T : class
{
    if (string.IsNullOrEmpty(body.NewPassword) || body.NewPassword.Length < 6 || body.NewPassword != body.ConfirmPassword)
        return Refuse("The new password is missing, too short or not confirmed.", StatusCodes.Status400BadRequest);
    if (account is null) return Refuse("User not found.", StatusCodes.Status404NotFound);
    setHash(account, HashPassword(body.NewPassword));
    await db.SaveChangesAsync();
    return Answer(true);
}
app.MapPost("/api/externalusers/resetpassword", async (ResetPasswordBody body, SysMgmtContext db) =>
    await ResetPassword(body, db, await db.PublicAccount.FirstOrDefaultAsync(p => p.Login == body.Email), (p, hash) => p.PasswordHash = hash));
app.MapPost("/api/internalusers/resetpassword", async (ResetPasswordBody body, SysMgmtContext db) =>
    await ResetPassword(body, db, await db.InternalAccount.FirstOrDefaultAsync(a => a.Login == body.Email), (a, hash) => a.PasswordHash = hash));

app.MapGet("/api/settings/getbyinternalname/{systemId:int}/{internalName}", async (int systemId, string internalName, SysMgmtContext db) =>
    await db.SystemSetting.FirstOrDefaultAsync(s => s.FkSystemSettingSystemId == systemId && s.InternalName == internalName) is { } s ? Answer(ApiSetting(s)) : Refuse("Setting not found."));
app.MapGet("/api/settings/getbysystemid/{systemId:int}", async (int systemId, SysMgmtContext db) =>
    Answer((await db.SystemSetting.Where(s => s.FkSystemSettingSystemId == systemId).OrderBy(s => s.SystemSettingId).ToListAsync()).Select(ApiSetting).ToList()));

app.MapGet("/api/externalsettings/getbysystemid/{systemId:int}", async (int systemId, SysMgmtContext db) =>
    Answer(await db.PublicAccountSystemSetting.Where(s => s.FkPublicAccountSystemSettingSystemId == systemId).OrderBy(s => s.PublicAccountSystemSettingId).Select(s => new ExternalSetting
    {
        id = s.PublicAccountSystemSettingId, internalName = s.InternalName, externalName = s.ExternalName, systemId = s.FkPublicAccountSystemSettingSystemId,
        typeId = s.FkPublicAccountSystemSettingSystemValueTypeId ?? 0, typeName = s.FkPublicAccountSystemSettingSystemValueType!.InternalName,
        isEnabled = s.IsSettingEnabled, isUserEditable = s.IsSettingUserEditable, trackingId = s.TrackingId, modifiedDate = s.ModifiedDate
    }).ToListAsync()));
app.MapGet("/api/externalusersettings/byid", async (int id, SysMgmtContext db) =>
    await UserSettings(db).FirstOrDefaultAsync(s => s.SystemPublicAccountSettingId == id) is { } s ? Answer(UserSetting(s)) : Refuse("Setting not found."));
app.MapGet("/api/externalusersettings/allbyexternaluserid", async (int id, SysMgmtContext db) =>
    Answer((await UserSettings(db).Where(s => s.FkSystemPublicAccountSettingPublicAccountId == id).OrderBy(s => s.SystemPublicAccountSettingId).ToListAsync()).Select(UserSetting).ToList()));
app.MapGet("/api/externalusersettings/allbysystemsettingid", async (int id, string? value, SysMgmtContext db) =>
    Answer((await UserSettings(db).Where(s => s.FkSystemPublicAccountSettingPublicAccountSystemSettingId == id).ToListAsync())
        .Where(s => string.IsNullOrEmpty(value) || s.VarcharValue == value || s.IntValue?.ToString() == value).Select(UserSetting).ToList()));
app.MapPost("/api/externalusersettings/save", async (ExternalUserSettingsBody body, SysMgmtContext db) =>
{
    var setting = body.Id == 0 ? new SystemPublicAccountSetting() : await db.SystemPublicAccountSetting.FindAsync(body.Id);
    if (setting is null || await db.PublicAccount.FindAsync(body.PublicAccountId) is null || await db.PublicAccountSystemSetting.FindAsync(body.SystemSettingId) is null)
        return Refuse("Unknown setting or account.");
    setting.FkSystemPublicAccountSettingPublicAccountId = body.PublicAccountId;
    setting.FkSystemPublicAccountSettingPublicAccountSystemSettingId = body.SystemSettingId;
    (setting.IntValue, setting.VarcharValue, setting.BitValue) = (body.IntValue, body.VarcharValue, body.BitValue);
    if (body.Id == 0) db.SystemPublicAccountSetting.Add(setting);
    await db.SaveChangesAsync();
    return Answer(setting.SystemPublicAccountSettingId);
});

app.MapGet("/api/valuecategories/getbycategoryname/{internalName}", async (string internalName, SysMgmtContext db) =>
    Answer(await db.SystemValueCategory.Where(c => c.InternalName == internalName).Select(c => new ValueCategory
    {
        id = c.SystemValueCategoryId, internalName = c.InternalName, externalName = c.ExternalName, isEnabled = c.IsCategoryEnabled, systemId = c.FkSystemValueCategorySystemId ?? 0,
        valueTypeId = c.FkSystemValueCategorySystemValueTypeId ?? 0, valueTypeText = c.FkSystemValueCategorySystemValueType!.ExternalName,
        valueTypeInternalText = c.FkSystemValueCategorySystemValueType.InternalName
    }).FirstOrDefaultAsync()));
app.MapGet("/api/systemvalues/getbycategoryid", async (int categoryid, SysMgmtContext db) =>
    Answer(await db.SystemValue.Where(v => v.FkSystemValueSystemValueCategoryId == categoryid).OrderBy(v => v.SystemValueId).Select(v => new NorbeNor.Domain.Models.SystemManagementApi.SystemValue
    {
        id = v.SystemValueId, internalName = v.InternalName, externalName = v.ExternalName, intValue = v.IntValue == null ? null : v.IntValue.Value ? 1 : 0,
        varcharValue = v.VarcharValue, bitValue = v.BitValue, isValueEnabled = v.IsValueEnabled
    }).ToListAsync()));

app.MapGet("/api/tracking/byinternalaccountid", async (int id, SysMgmtContext db) =>
    Answer(await db.SystemTracking.Where(t => t.FkSystemTrackingInternalAccountId == id).Select(t => new TrackingByInternalAccountId
    { id = t.SystemTrackingId, internalAccountId = t.FkSystemTrackingInternalAccountId, publicAccountId = t.FkSystemTrackingPublicAccountId }).FirstOrDefaultAsync()));
app.MapGet("/api/tracking/byexternalaccountid", async (int id, SysMgmtContext db) =>
    Answer(await db.SystemTracking.Where(t => t.FkSystemTrackingPublicAccountId == id).Select(t => new TrackingByExternalAccountId
    { id = t.SystemTrackingId, internalAccountId = t.FkSystemTrackingInternalAccountId, publicAccountId = t.FkSystemTrackingPublicAccountId }).FirstOrDefaultAsync()));

// The system-management tables hold no images, so every system image is absent.
app.MapGet("/api/images/getsystemimage/{systemId:int}/{type:int}", () => Refuse("No image is stored for this system."));

app.MapPost("/api/external/token/ByTokenAndId", async (NorbeNor.Infrastructure.Models.SystemManagement.ValidateAccountModel model, SysMgmtContext db) =>
{
    var who = await ReadToken(model.Token);
    var valid = who is ("public", var id) && await db.PublicAccount.AnyAsync(p => p.PublicAccountId == id && p.FkPublicAccountRegistrantId == model.RegistrantId);
    return Results.Json(new { data = valid, messages = Array.Empty<string>(), succeeded = true });
});

// The public side's address, for the voter whose token is the bearer.
app.MapGet("/api/links/norbenor/externaluser", async (HttpRequest request, SysMgmtContext db) =>
{
    if (await ReadToken(request.Headers.Authorization.ToString().Replace("Bearer ", "")) is not ("public", _))
        return Refuse("Not signed in.", StatusCodes.Status401Unauthorized);
    return Answer(await db.SystemSetting.AsNoTracking().FirstOrDefaultAsync(s => s.FkSystemSettingSystemId == SystemSettings.Ids.NorbeNorSystem && s.InternalName == "norbenor_external_user_url"));
});

app.Run();

record TokenRequest(string username, string password, string? otp, string? resetInternalPasswordBypass);
