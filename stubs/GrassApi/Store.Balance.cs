// Part of the stand-in for the app's REST backend: the deposit (balance) of each user and its movements, shared by
// every area that takes a payment from the deposit or adds a top-up to it.
using System;
using System.Collections.Generic;

namespace GrassApi
{
    public sealed class BalanceMovement
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public DateTimeOffset Time { get; set; }
        /// <summary>
        /// Negative for a payment, positive for a top-up.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal BalanceAfter { get; set; }
        public string Description { get; set; }
    }

    public sealed partial class Store
    {
        public List<BalanceMovement> Movements { get; } = new List<BalanceMovement>();

        /// <summary>
        /// Takes amount from the user's deposit; false, and nothing taken, when the balance is short.
        /// </summary>
        internal bool Charge(UserRecord user, decimal amount, string description)
        {
            if (amount < 0 || user.Balance < amount)
                return false;
            Move(user, -amount, description);
            return true;
        }

        /// <summary>
        /// Adds amount to the user's deposit (an accepted top-up, a refund).
        /// </summary>
        internal void Credit(UserRecord user, decimal amount, string description)
        {
            Move(user, amount, description);
        }

        void Move(UserRecord user, decimal amount, string description)
        {
            user.Balance += amount;
            Movements.Add(new BalanceMovement
            {
                Id = Movements.Count + 1,
                UserId = user.Id,
                Time = DateTimeOffset.Now,
                Amount = amount,
                BalanceAfter = user.Balance,
                Description = description,
            });
        }
    }
}
