/*
 * Converts between a colon-separated pit command string and a set of boolean flags plus a trailing
 * confirmation message. FromString splits the input on ':', removes the "pit_command_" and
 * "pit_sv_" prefixes from every segment except the last, and sets the flag that matches the
 * remainder. The last segment becomes ConfirmationMessage unchanged. ToString rebuilds the string
 * from the set flags in a fixed order and then appends the message, so a round trip can reorder
 * tokens and drops any token that was not recognised.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrineRa.Commands
{
    public class PitBoxCommand
    {

        public bool ClearAll { get; set; }

        public bool FuelByUser { get; set; }

        public bool FuelAutomatic { get; set; }

        public bool FuelNotLoad { get; set; }

        public bool FuelFull { get; set; }

        public bool TyresByUser { get; set; }

        public bool TyresClear { get; set; }

        public bool TyresAll { get; set; }

        public bool TyresLeft { get; set; }

        public bool TyresRight { get; set; }

        public bool WS { get; set; }

        public bool FR { get; set; }

        public bool PreserveAfterPitStop { get; set; }

        public bool PittingInMessage { get; set; }

        public string ConfirmationMessage { get; set; }

        /// <summary>
        /// Null or empty input returns null. The final segment is never read as a flag:
        /// "pit_sv_fuel:ok" sets FuelAutomatic and stores "ok" as the message. Input with no ':'
        /// sets no flags and becomes the message in full.
        /// </summary>
        public static PitBoxCommand FromString(string boxCommandString)
        {
            PitBoxCommand command = null;
            if (!string.IsNullOrEmpty(boxCommandString))
            {
                command = new PitBoxCommand();
                string[] commands = boxCommandString.Split(':');

                for (int i = 0; i < commands.Length - 1; i++)
                {
                    // Either prefix is accepted for any token, so "pit_command_fuel" and
                    // "pit_sv_fuel" both set FuelAutomatic. Replace removes the prefix text
                    // wherever it occurs in the segment, not only at its start.
                    string trimmedCommand = commands[i].Trim().Replace("pit_command_", "").Replace("pit_sv_", "");

                    // Unmatched segments change nothing, and a repeated segment just sets the same
                    // flag again.
                    switch (trimmedCommand)
                    {
                        case "clear":
                            command.ClearAll = true;
                            break;
                        case "fuel_by_user":
                            command.FuelByUser = true;
                            break;
                        case "fuel":
                            command.FuelAutomatic = true;
                            break;
                        case "fuel_random":
                            command.FuelNotLoad = true;
                            break;
                        case "fuel_max":
                            command.FuelFull = true;
                            break;
                        case "tires_by_user":
                            command.TyresByUser = true;
                            break;
                        case "clear_tires":
                            command.TyresClear = true;
                            break;
                        case "tire_type":
                            command.TyresAll = true;
                            break;
                        case "lr":
                            command.TyresLeft = true;
                            break;
                        case "rr":
                            command.TyresRight = true;
                            break;
                        case "ws":
                            command.WS = true;
                            break;
                        case "fr":
                            command.FR = true;
                            break;
                        case "add_fuel":
                            command.PreserveAfterPitStop = true;
                            break;
                        case "in_message":
                            command.PittingInMessage = true;
                            break;

                    }
                }
                // Split always returns at least one element, so Last has a segment to take here
                // even when the input contains no ':'.
                command.ConfirmationMessage = commands.Last();
            }
            return command;
        }


        /// <summary>
        /// Each flag is written with the prefix listed for it here, and FromString removes that
        /// prefix again. Tokens come out in this order whatever order they were parsed in.
        /// </summary>
        public override string ToString()
        {
            List<string> boxCommand = new List<string>();

            if (ClearAll)
            {
                boxCommand.Add("pit_sv_clear");
            }
            if (FuelByUser)
            {
                boxCommand.Add("pit_sv_fuel_by_user");
            }
            if (FuelAutomatic)
            {
                boxCommand.Add("pit_sv_fuel");
            }
            if (FuelNotLoad)
            {
                boxCommand.Add("pit_sv_fuel_random");
            }
            if (FuelFull)
            {
                boxCommand.Add("pit_sv_fuel_max");
            }
            if (TyresClear)
            {
                boxCommand.Add("pit_sv_clear_tires");
            }
            if (TyresByUser)
            {
                boxCommand.Add("pit_sv_tires_by_user");
            }
            if (TyresAll)
            {
                boxCommand.Add("pit_sv_tire_type");
            }
            if (TyresLeft)
            {
                boxCommand.Add("pit_sv_lr");
            }
            if (TyresRight)
            {
                boxCommand.Add("pit_sv_rr");
            }
            if (WS)
            {
                boxCommand.Add("pit_command_ws");
            }
            if (FR)
            {
                boxCommand.Add("pit_command_fr");
            }
            if (PreserveAfterPitStop)
            {
                boxCommand.Add("pit_command_add_fuel");
            }
            if (PittingInMessage)
            {
                boxCommand.Add("pit_command_in_message");
            }

            // The message is always the final segment, even when it is null, because string.Join
            // writes null as empty text. A command with only ClearAll set and no message gives
            // "pit_sv_clear:", and parsing that back yields an empty message rather than null.
            boxCommand.Add(ConfirmationMessage);

            return string.Join(":", boxCommand.ToArray());
        }
    }
}
