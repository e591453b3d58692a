/*
 * Holds a contact's name, phone number and email address.
 */
using System;
namespace TordaVia.Models.Flight
{
    public class FlightContact
    {
        public String Name { get; set; }
        public String Phone { get; set; }
        public String Email { get; set; }
    }
}
