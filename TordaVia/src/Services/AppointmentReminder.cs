namespace TordaVia.Services
{
    /// <summary>
    /// Reminder and status of a calendar entry written through ICalendarConnector.
    /// </summary>
    public enum AppointmentReminder
    {
    }

    public enum AppointmentStatus
    {
    }
}
