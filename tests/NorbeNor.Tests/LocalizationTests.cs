using System.Globalization;
using Bunit;
using NorbeNor.Client.Pages.PublicUsers;

namespace NorbeNor.Tests;

/// <summary>
/// The client's text comes from its English and Spanish resources, by the interface culture.
/// </summary>
public class LocalizationTests
{
    [Theory]
    [InlineData("en", "Signing you in...")]
    [InlineData("es", "Iniciando sesión...")]
    public async Task PageReadsInTheChosenCulture(string culture, string heading)
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
        await using var client = new ClientContext();

        var page = client.Render<PassThruLogin>();

        Assert.Equal(heading, page.Find("h3").TextContent);
    }
}
