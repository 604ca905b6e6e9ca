/*
 * Partial class part holding one static integer setting.
 */
using System;

namespace LIB.Library
{
    public partial class vChargeMoney
    {
        /// <summary>
        /// Static, so every instance shares one value; starts at zero.
        /// </summary>
        static public Int32 _lamTronTien = 0;


        public vChargeMoney()
        { }
    }
}
