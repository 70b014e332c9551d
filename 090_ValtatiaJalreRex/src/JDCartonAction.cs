using Newtonsoft.Json;
using System;

namespace Valtatia.JalreRex
{
    /// <summary>
    /// Представляет сущность JDCartonAction.
    /// </summary>
    public class JDCartonAction
    {
        /// <summary>
        /// Представляет поле Действие.
        /// </summary>
        private string _ActionType;
        /// <summary>
        /// Представляет поле Дата/Время действия.
        /// </summary>
        private Nullable<DateTime> _ActionTime;
        /// <summary>
        /// Представляет поле Ид действия.
        /// </summary>
        private Nullable<int> _ActionRefer;
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="JDCartonAction"/>.
        /// </summary>
        public JDCartonAction()
        {

        }
        /// <summary>
        /// Возвращает или устанавливает свойство Действие.
        /// </summary>
        [JsonProperty("action_type")]
        public string ActionType
        {
            get { return _ActionType; }
            // Stored as given with no check, so an empty or unknown action type passes through
            // unchanged.
            set { _ActionType = value; }
        }
        /// <summary>
        /// Возвращает или устанавливает свойство Дата/Время действия.
        /// </summary>
        [JsonProperty("action_time")]
        public Nullable<DateTime> ActionTime
        {
            // Stays null when "action_time" is absent or JSON null, and is then written back out
            // as null, so readers must not assume every recorded action has a time.
            get { return _ActionTime; }
            set { _ActionTime = value; }
        }
        /// <summary>
        /// Возвращает или устанавливает свойство Ид действия.
        /// </summary>
        [JsonProperty("action_refer")]
        public Nullable<int> ActionRefer
        {
            // Stays null when "action_refer" is absent or null; a value that is not a whole number
            // within int range makes deserialization throw.
            get { return _ActionRefer; }
            set { _ActionRefer = value; }
        }
    }
}
