using System;

namespace EasyBD.Project
{
    /// <summary>
    ///     New leyout command struct
    /// </summary>
    public struct Command
    {
        /// <summary>
        ///  command code
        /// </summary>
        public uint CommandCode;


        /// <summary>
        /// Bit 11.   если установиден в 1 то выполняется команда перехода к операнду, если ложный то команда выполнятся как обычная,
        ///                   операнд это количество команд которое необходимо пропустить.
        /// </summary>
        public byte BrnOption;

        /// <summary>
        ///  бит 8-10.  номер группы регистров. Содержит значение, определяемое как номер GPR, который назначен группой команд. Это должно соответствовать типу операнда.
        /// </summary>
        public byte CmdGroup;

        /// <summary>
        /// Бит 11. если установиден в 1 то следующая команда пропускается 
        /// </summary>
        public byte CmpOption;


        /// <summary>
        /// бит 5-6. номер подгруппы регистров. Содержит значение, определяемое как SubGroup номер GPR. Это должно соответствовать типу операнда.
        /// </summary>
        public byte SubGroup;


        /// <summary>
        /// наличие операнда. если установиден в 1 то у команды два операнда, иначе 1 операнд..
        /// </summary>
        public byte OprCount;

        /// <summary>
        /// Бит 14. если установиден в 1 то операнды присваевается регистрам, иначи клнстонта.
        /// </summary>
        public byte SetOption;

        /// <summary>
        /// FlagOp1 and FlagOp2 go with Operand1 and Operand2. Operands are stored as long, which is
        /// wider than needed for a 32-bit field.
        /// </summary>
        public byte FlagOp1;
        public byte FlagOp2;
        public long Operand1;
        public long Operand2;

        /// <summary>
        /// Buffer holds the command bytes. A default struct leaves it null.
        /// </summary>
        public byte[] Buffer;
    }
}
