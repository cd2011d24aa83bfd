using System;

namespace Spectr3NotebookTape
{
    /// <summary>
    /// События открытия файла и перерисовки, передаваемые вместе с аргументами
    /// </summary>
    public enum ModeWorkEvent
    {
        /// <summary>
        /// Values 1 and 2 equal MODE_HAND_EVENT and MODE_AUTO_EVENT, so a ModeWorkArg built from
        /// these arrives as those ids.
        /// </summary>
        START_HAND_MODE = 1,
        START_AUTO_MODE = 2,
        /// <summary>
        /// OPEN_AVERAGE_FILE and OPEN_SIGNAL_FILE share ids 18 and 19 with MODE_AVERAGE_CHECKED and
        /// MODE_AVERAGE_UNCHECKED, so anything that switches on getId() sees them as the average
        /// checkbox.
        /// </summary>
        OPEN_AVERAGE_FILE = 18,
        OPEN_SIGNAL_FILE = 19
    }

    /// <summary>
    /// Аргументы, передаваемые драйверу в процессе раоты
    /// </summary>
    public class ModeWorkArg
    {
        /// <summary>
        /// Ids share one numbering with ModeWorkEvent through the cast constructor, so a new id
        /// must not reuse a value unless it is meant to act the same.
        /// </summary>
        public const int MODE_HAND_EVENT = 1;
        public const int MODE_AUTO_EVENT = 2;
        public const int MODE_EXP_COEF_PRESSED = 3;
        public const int MODE_EXP_COEF_UNPRESSED = 4;
        public const int MODE_MA_CHANGED = 5;
        public const int INTEGRATOR_PRESSED = 6;
        public const int INTEGRATOR_UNPRESSED = 7;
        public const int MODE_LOWPASS_PRESSED = 8;
        public const int MODE_LOWPASS_UNPRESSED = 9;
        public const int MODE_HIPASS_PRESSED = 10;
        public const int MODE_HIPASS_UNPRESSED = 11;
        public const int MODE_SPECTR_EVENT = 12;
        public const int MODE_SIGNAL_EVENT = 13;
        public const int MODE_NO_SENSOR_EVENT = 14;
        public const int MODE_SENSOR_EVENT = 15;
        public const int MODE_HUMMER_EVENT = 16;
        public const int MODE_FLANK_EVENT = 17;
        public const int MODE_AVERAGE_CHECKED = 18;
        public const int MODE_AVERAGE_UNCHECKED = 19;
        public const int MODE_ALL_GRAPH_CHECKED = 20;
        public const int MODE_ALL_GRAPH_UNCHECKED = 21;
        public const int MODE_SPECTR_SIGNAL1_EVENT = 22;
        public const int MODE_SPECTR_SIGNAL2_EVENT = 23;
        public const int MODE_SPECTR_SIGNAL3_EVENT = 24;
        public const int MODE_SIGNAL_SIGNAL1_EVENT = 25;
        public const int MODE_SIGNAL_SIGNAL2_EVENT = 26;
        public const int MODE_SIGNAL_SIGNAL3_EVENT = 27;

        /// <summary>
        /// Идентификатор аргументов
        /// </summary>
        private int m_iArgId;

        /// <summary>
        /// Аргументы
        /// </summary>
        private Object m_arg;


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="iArgId">Идентификатор аргументов</param>
        /// <param name="arg">Аргументы</param>
        public ModeWorkArg(int iArgId, Object arg)
        {
            // Both values are stored as given; neither is checked, and arg may be null.
            m_iArgId = iArgId;
            m_arg = arg;
        }

        /// <summary>
        /// Конструктор по событию открытия файла или перерисовки
        /// </summary>
        /// <param name="workEvent">Событие</param>
        /// <param name="arg">Аргументы</param>
        public ModeWorkArg(ModeWorkEvent workEvent, Object arg)
            : this((int)workEvent, arg)
        {
        }

        /// <summary>
        /// Получить идентификатор аргументов
        /// </summary>
        /// <returns>Идентификатор аргументов</returns>
        public int getId()
        {
            return m_iArgId;
        }

        /// <summary>
        /// Получить аргументы 
        /// </summary>
        /// <returns>Аргументы</returns>
        public Object getArg()
        {
            return m_arg;
        }
    }
}
