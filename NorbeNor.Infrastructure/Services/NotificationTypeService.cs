/*
 * Looks up notification types directly on the injected context, either by exact internal name or
 * all at once, with no joins.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public class NotificationTypeService 
{
    private readonly NorbeNorContext _dbContext; 

    public NotificationTypeService(NorbeNorContext context)
    {
        _dbContext = context;
    }

    /// <summary>
    /// Returns null when no type has that internal name.
    /// </summary>
    public async Task<NotificationType> GetAsync(string internalName)
    {
        return await _dbContext.NotificationType.Where(x => x.InternalName == internalName).FirstOrDefaultAsync();
    }

    public Task<List<NotificationType>> GetAllAsync()
    {
        return _dbContext.NotificationType.ToListAsync();
    }
}
