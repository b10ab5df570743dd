/*
 * Provides Entity Framework access to file import records, looked up by id or by their data file
 * type.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services;

public class FileImportService : ServiceBase<FileImport>, IFileImportService
{
	public FileImportService(NorbeNorContext context) : base(context, context.FileImport) { }

	protected override IQueryable<FileImport> IdQuery(int id) => DbContext.FileImport.Where(x => x.FileImportId == id);

	/// <summary>
	/// DataFileType is matched in the database, so case sensitivity follows the column's collation.
	/// </summary>
	public Task<List<FileImport>> GetAllByFileTypeAsync(string fileType) => DbContext.FileImport.Where(x => x.DataFileType == fileType).ToListAsync();
}
