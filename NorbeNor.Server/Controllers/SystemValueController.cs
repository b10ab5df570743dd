/*
 * Gives the values of one system-value category as SystemValueWithFK rows. It first finds the
 * category by internal name, then fetches the values by that category's id, and copies the
 * category's own fields onto every row.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/system-value")]
public class SystemValueController(ISystemValueCategoryService categories, ISystemValueService systemValues) : ControllerBase
{
    /// <summary>
    /// The values of the category with this internal name, with the category's fields; none when
    /// there is no such category.
    /// </summary>
    [HttpGet("get-all-by-category-name/{categoryName}")]
    public async Task<List<SystemValueWithFK>> GetAllByCategoryName(string categoryName)
    {
        // The ?. turns both a null answer and an answer whose data is null into a null category,
        // and either ends in an empty list.
        var category = (await categories.GetByInternalNameAsync(categoryName))?.data;
        if (category is null)
            return [];

        // A null value list counts as empty; FkSystemValueSystemValueCategoryId and CategoryId
        // both take the category's id.
        return ((await systemValues.GetAllByCategoryIdAsync(category.id)) ?? []).Select(v => new SystemValueWithFK
        {
            SystemValueId = v.id,
            InternalName = v.internalName,
            ExternalName = v.externalName,
            IntValue = v.intValue,
            VarcharValue = v.varcharValue,
            BitValue = v.bitValue,
            IsValueEnabled = v.isValueEnabled,
            FkSystemValueSystemValueCategoryId = category.id,
            CategoryId = category.id,
            CategoryInternalName = category.internalName,
            CategoryExternalName = category.externalName,
            ValueTypeId = category.valueTypeId,
            ValueTypeInternalName = category.valueTypeInternalText,
            ValueTypeExternalName = category.valueTypeText
        }).ToList();
    }
}
