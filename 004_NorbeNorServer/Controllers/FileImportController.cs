using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/file-import")]
public class FileImportController(IFileImportService fileImports) : ControllerBase
{
    [HttpGet("get-by-type/{fileType}")]
    public Task<List<FileImport>> GetByType(string fileType) => fileImports.GetAllByFileTypeAsync(fileType);
}
