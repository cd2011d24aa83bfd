using System;

namespace Spectr3NotebookTape
{
    /// <summary>
    /// Аргументы, передаваемые драйверу в процессе раоты
    /// </summary>
    public class ModeWorkArg
    {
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
            m_iArgId = iArgId;
            m_arg = arg;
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
