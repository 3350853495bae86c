using Solribex.Mathematics.Model.Dimensions.Time;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao
{
    /// <summary>
    /// Classe utilizada para converter valores em strings
    /// </summary>
    public static class Conversores
    {
        /// <summary>
        /// Converte tempo em segundos para formato hh:mm:ss
        /// </summary>
        /// <param name="tempo">Segundos</param>
        /// <returns>String em formato hh:mm:ss</returns>
        public static string SecondsToString(Second? tempo)
        {
            if (tempo != null)
            {
                // Truncating casts below drop the fraction, so 3725.9 s reads "1h:2m:5s". Hours
                // are never wrapped at 24.
                float seconds = tempo.Value.Value;
                var h = (int)(seconds / 3600);
                seconds %= 3600;
                var m = (int)(seconds / 60);
                var s = (int)(seconds % 60);
                return $"{h}h:{m}m:{s}s";
            }
            // Returned only when no value is given; a zero time still prints "0h:0m:0s".
            return "N/A";
        }
    }
}
