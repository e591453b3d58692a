/*
 * Declares one call that adds a calendar appointment with its times, text, reminder and status.
 */
using System;

namespace TordaVia.Services
{
    public interface ICalendarConnector
    {
        void AddAppointment(DateTime startTime,DateTime endTime,string subject,string location,
            string details,bool isAllDay,AppointmentReminder reminder,AppointmentStatus status);
    }
}
