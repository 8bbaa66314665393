// Stand-in of the Velranex.Core framework: only what the document module uses.
using Microsoft.AspNetCore.Components;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;

namespace Velranex.Core.Views.Components.Base;

/// <summary>
/// A page gated by the UI settings that the start binds from configuration: it renders when its
/// selected section is not null, and offers the operations that the section lists.
/// </summary>
public abstract class UiElement : ComponentBase
{
    [Inject]
    private IReadOnlyDictionary<string, UiSettingsModel> UiSettings { get; set; } = default!;

    public abstract Func<IReadOnlyDictionary<string, UiSettingsModel>, object?> UiSettingsSelector { get; }

    protected bool RenderInCurrentScope => UiSettingsSelector(UiSettings) != null;

    protected Func<IReadOnlyDictionary<string, UiSettingsModel>, object?> CreateUiSettingsSelector<TModel>(Func<TModel?, object?> selector)
        where TModel : UiSettingsModel
        => settings => selector(settings.GetValueOrDefault(typeof(TModel).Name) as TModel);

    protected bool IsOperationAvailable<TModel>(Func<TModel, IEnumerable<UiOperation>?> operations, UiOperation operation)
        where TModel : UiSettingsModel
        => UiSettings.GetValueOrDefault(typeof(TModel).Name) is TModel settings && (operations(settings)?.Contains(operation) ?? false);
}
