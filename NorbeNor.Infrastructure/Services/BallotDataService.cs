/*
 * Runs the stored procedure that generates notifications from ballot data and reads each returned
 * row asynchronously into a Notification.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services;

public class BallotDataService : DataServiceBase<BallotData>, IBallotDataService
{
	public BallotDataService(NorbeNorContext context, IConfiguration configuration) : base(context, context.BallotData, configuration) { }

	protected override IQueryable<BallotData> IdQuery(int id) => DbContext.BallotData.Where(x => x.BallotDataId == id);
	
	public async Task<List<Notification>> GenerateNotificationsAsync()
	{
		var ret = new List<Notification>();
		using var reader = await ExecuteReaderAsync("tsk_ins_notification__generate_from_ballot_data");
		// The reader closes its connection when it is disposed at the end of the method.
		while (await reader.ReadAsync())
		{
			// Seven columns are read by ordinal, so they must follow the procedure's column order,
			// and GetString throws if a value is NULL.
			ret.Add(new Notification
			{
				NotificationId = reader.GetInt32(0),
				FkNotificationSubscriberId = reader.GetInt32(1),
				FkNotificationElectionId = reader.GetInt32(2),
				FkNotificationNotificationTemplateId = reader.GetInt32(3),
				FkNotificationBallotStatusId = reader.GetInt32(4),
				ExternalBallotId = reader.GetString(5),
				Message = reader.GetString(6)
			});
		}
		return ret;
	}
}
