/*
 * Registers the WEEKDAY worksheet function. It turns a spreadsheet date serial into a day of the
 * week, numbered according to one of three return types.
 */
using System;

namespace Docs.Excel
{
    internal class FunctionWEEKDAY : Function
    {
        public FunctionWEEKDAY(int locationId)
        {
            string[] WEEKDAYName = { "WEEKDAY", "UKEDAG", "WOCHENTAG", "DIASEM", "JOURSEM", "GIORNO.SETTIMANA", "DIA.SEMANA" }; 
                    
            _ID = 70;
            _Name = "WEEKDAY";
            LocalName = WEEKDAYName[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            _ParamClass[0] = 'V';
        }/* FunctionWEEKDAY */

        /************************************************************
        * Public methods
        ***********************************************************/
        public override Object
        Calculate(Object[] Values)
        {
            double[] DValues;
            // Adding serial 1 to this base lands on 1900-01-01.
            DateTime dt = new DateTime(1899, 12, 31, 0, 0, 0);
            // Maps DayOfWeek (Sunday = 0) to a Monday-based number, so Sunday becomes 6 and Monday
            // 0.
            byte[] WeekDays = { 6, 0, 1, 2, 3, 4, 5 };
            byte ReturnType = 1;
            double Value = 0.0;

            DValues = Functions.ObjectToDouble(Values);

            // With two values, DValues[1] is the serial and DValues[0] the return type; with one
            // value, type 1 is used.
            if (DValues.Length == 2)
            {
                Value = DValues[1];
                ReturnType = Convert.ToByte(DValues[0]);
            }
            else
            {
                Value = DValues[0];
            }
            // Serials from 59 up are moved back one day before the addition. For example, 61
            // becomes 60, which lands on 1900-03-01.
            if (Value >= 59)
            {
                //Excel Documentation: Except when the system is using 1904 date windowing; 
                //in that case, it's 1.
                Value--;
            }

            dt = dt.AddDays(Value);
            byte WeekDay = (byte)((dt.DayOfWeek));

            if (DValues.Length == 2)
            {
                ReturnType = Convert.ToByte(DValues[0]);
            }

            // For 1900-03-01, a Thursday (DayOfWeek 4), the results are: type 1 gives 5 (Sunday 1
            // to Saturday 7), type 2 gives 4 (Monday 1 to Sunday 7), and type 3 gives 3 (Monday 0
            // to Sunday 6). Any other type throws.
            switch (ReturnType)
            {
                case 1:
                    return WeekDay += 1;


                case 2:
                    byte MondayBasedDay;
                    MondayBasedDay = WeekDays[WeekDay];
                    return MondayBasedDay += 1;


                case 3:
                    return WeekDays[WeekDay];

                default:
                    throw new Exception("Incorrect type.");
            }
        }/* CalWEEKDAY */
    }
}
