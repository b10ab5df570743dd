/*
 * FileImport repository, plus a query for the imports of one file type.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Interfaces;

public interface IFileImportService : IRepository<FileImport> {
    Task<List<FileImport>> GetAllByFileTypeAsync(string fileType);
}
