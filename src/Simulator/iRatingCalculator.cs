/*
 * Estimates the user's rating change for a finishing position against cars in the same class.
 * Update must run first: it resets all state, sums the user's chances of beating each opponent and
 * sets DriverCount and LowerPosition. Calculate then returns a result cached per position, or -1
 * when the user was not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrineRa.Simulator
{
    public class iRatingCalculator
    {
        double user_chance_of_winning;
        double user_position_adjust;
        int last_position;
        int calculated_irating;

        public int DriverCount;

        public int LowerPosition;

        public void Update(List<DriverResult> driverList, int userCarIdx)
        {
            this.user_chance_of_winning = 0;
            this.user_position_adjust = 0;
            this.calculated_irating = 0;
            this.last_position = 0;
            this.DriverCount = 0;
            this.LowerPosition = 0;
               
            var user_driver = driverList.FirstOrDefault(c => c.CarIdx == userCarIdx);
            if (user_driver != null)
            {                
                DriverCount = 1;
                double uirc = CalcIRatingChanceOfWinning(user_driver.IRating);
                foreach (DriverResult driver in driverList.Where(c => c.CarIdx != userCarIdx && c.CarClassID == user_driver.CarClassID))
                {
                    double dirc = CalcIRatingChanceOfWinning(driver.IRating);
                    // Chance of the user beating this opponent; equal ratings give 0.5, and a user
                    // factor of 0.1 against 0.5 gives 0.9.
                    user_chance_of_winning += ((1 - uirc) * dirc) / ((1 - uirc) * dirc + (1 - dirc) * uirc);
                    DriverCount++;
                }
                // Integer division: 9 drivers give 4, so finishing 2nd adds 0.02.
                user_position_adjust = (DriverCount / 2 - user_driver.Position) / 100.0;
            }

            // Scans upward from last place for the lowest position whose change is not negative;
            // LowerPosition stays 0 if none is found.
            for (int i = DriverCount; i > 0; i--)
            {
                if (CalculateFromChange(i) >= 0)
                {
                    LowerPosition = i;
                    break;
                }
            }

        }

        public int Calculate(int position)
        {
            if (DriverCount == 0)
                return -1;


            if (position != last_position)
            {
                last_position = position;

                calculated_irating = CalculateFromChange(position);
            }

            return calculated_irating;
        }

        private int CalculateFromChange(int my_position)
        {
            // Example: 10 drivers, position 3, summed chance 5.2, adjust 0.02: (7 - 5.2 - 0.02) ×
            // 200 / 10 = 35.6, rounded to 36.
            return (int)Math.Round(((DriverCount - my_position) - user_chance_of_winning - user_position_adjust) * 200.0 / DriverCount);
        }

        private double CalcIRatingChanceOfWinning(int rating)
        {
            // Magic!!!
            return Math.Exp(-1 * rating / 2308.312);
        }

	}
}
