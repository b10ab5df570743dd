using Microsoft.AspNetCore.Components;

namespace NorbeNor.Client;

/// <summary>
/// Holds no markup, so it renders nothing.
/// </summary>
public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }
}
