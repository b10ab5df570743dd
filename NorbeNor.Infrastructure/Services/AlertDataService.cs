/*
 * Runs a stored procedure that generates notifications from alert data and turns each returned row
 * into a Notification.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public class AlertDataService : DataServiceBase<AlertData>
{
	public AlertDataService(NorbeNorContext context, IConfiguration configuration) : base(context, context.AlertData, configuration) { }

	protected override IQueryable<AlertData> IdQuery(int id) => DbContext.AlertData.Where(x => x.AlertDataId == id);

	public async Task<List<Notification>> GenerateNotificationsAsync()
	{
		var ret = new List<Notification>();
		// Disposing the reader at the end of the method also closes its connection, because the
		// base opens it with CloseConnection.
		using var reader = await ExecuteReaderAsync("tsk_ins_notification__generate_from_alert_data");
		while (reader.Read())
		{
			// Columns are read by position, so they must follow the procedure's column order, and
			// GetString throws on a database NULL.
			ret.Add(new Notification
			{
				NotificationId = reader.GetInt32(0),
				FkNotificationSubscriberId = reader.GetInt32(1),
				FkNotificationAlertTriggerId = reader.GetInt32(2),
				FkNotificationNotificationTemplateId = reader.GetInt32(3),
				Message = reader.GetString(4),
				ExternalUniqueIdentifier = reader.GetString(5)
			});
		}
		return ret;
	}
}
