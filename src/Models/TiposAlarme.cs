/*
 * Enumerates two alarm kinds, AlarmeContinuo and AlarmeResumido. Neither has an explicit value.
 */
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;
public enum TiposAlarme
{
    AlarmeContinuo,
    AlarmeResumido
}
