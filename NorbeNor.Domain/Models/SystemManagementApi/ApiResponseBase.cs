/*
 * Response envelopes for the system management API. A base class holds data, messages and a
 * success flag, and each subclass hides data with a typed property for its own payload.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class ApiResponseBase
    {
        /// <summary>
        /// Declared as object so subclasses can replace it with typed versions using new. Virtual
        /// has no effect on those, because new hides the property rather than overriding it.
        /// </summary>
        public virtual object data { get; set; }
        public string[] messages { get; set; }
        public bool succeeded { get; set; }
    }

    public class ExternalSettingResponse : ApiResponseBase
    {
        /// <summary>
        /// Each new data property has its own storage, separate from base.data. Code holding an
        /// ApiResponseBase reference therefore reads base.data, not this value.
        /// </summary>
        public new ExternalSetting data { get; set; }
    }
    public class ExternalSettingsResponse : ApiResponseBase
    {
        public new List<ExternalSetting> data { get; set; }
    }
    public class ExternalUserResponse : ApiResponseBase
    {
        public new ExternalUser data { get; set; }
    }
    public class ExternalUsersResponse : ApiResponseBase
    {
        public new List<ExternalUser> data { get; set; }
    }
    /// <summary>
    /// This is a request body, not a response, so it has no envelope. It uses PascalCase names and
    /// SystemSettingId where ExternalUserSetting has externalSettingId.
    /// </summary>
    public class ExternalUserSettingsBody
    {
        public int Id { get; set; }
        public int SystemSettingId { get; set; }
        public int PublicAccountId { get; set; }
        public int? IntValue { get; set; }
        public string VarcharValue { get; set; }
        public bool BitValue { get; set; }
    }


    public class ExternalUserSettingsResponse : ApiResponseBase
    {
        public new List<ExternalUserSetting> data { get; set; }
    }

    public class ExternalUserSettingResponse : ApiResponseBase
    {
        public new ExternalUserSetting data { get; set; }
    }
    public class OrganizationResponse : ApiResponseBase
    {
        public new List<Organization> data { get; set; }
    }
    public class PermissionsResponse : ApiResponseBase
    {
        /// <summary>
        /// Unlike its siblings, this data property stores into base.data, so both views share one
        /// value. The getter casts, and it throws InvalidCastException if base.data holds anything
        /// other than a List&lt;PermissionResult&gt; or null.
        /// </summary>
        public new List<PermissionResult> data
        {
            get { return (List<PermissionResult>)base.data; }
            set { base.data = value; }
        }
    }
    public class SystemsResponse : ApiResponseBase
    {
        public new SystemsResult data { get; set; }
    }

    public class SystemSettingsResponse : ApiResponseBase
    {
        public new List<ApiSystemSetting> data { get; set; }
    }

    public class SystemSettingResponse : ApiResponseBase
    {
        public new ApiSystemSetting data { get; set; }
    }
    public class SystemValueResponse : ApiResponseBase
    {
        public new List<SystemValue> data { get; set; }
    }

    public class TrackingByExternalAccountIdResponse : ApiResponseBase
    {
        public new TrackingByExternalAccountId data { get; set; }
    }

    public class TrackingByInternalAccountIdResponse : ApiResponseBase
    {
        public new TrackingByInternalAccountId data { get; set; }
    }

    public class ValueCategoryResponse : ApiResponseBase
    {
        public new ValueCategory data { get; set; }
    }



}
