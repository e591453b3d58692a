/*
 * Declares async pickers: one returns a contact as a string, one returns a date between min and
 * max.
 */
using System;
using System.Threading.Tasks;

namespace TordaVia.Services
{
    public interface IChooseContact
    {
        Task<string> ChooseContact();
        Task<DateTime> ChooseDate(DateTime now, DateTime min, DateTime max, string title = "Pilih Tanggal");
    }
}
