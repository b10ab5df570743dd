/*
 * Contract for system management calls. It validates a public user login, fetches a background
 * image by type, and gives the SendGrid EmailAddress used as the sender of outgoing email.
 */
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Models.SystemManagement;
using static NorbeNor.Infrastructure.Models.SystemManagement.BackgroundImageResult;
using SendGrid.Helpers.Mail;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISystemManagementService {
    Task<PassThruPublicLoginResult> ValidatePublicUserAsync(ValidateAccountModel model);
    Task<ImageResult> GetSystemBackgroundImageAsync(int type);

    Task<EmailAddress> GetSendFromEmailAddressAsync();
}
