/*
 * Lists three environment values; PROD is zero, so it is the default.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Models
{
    public enum SystemEnvironment
    {
        PROD,
        UAT,
        DEV
    }
}
