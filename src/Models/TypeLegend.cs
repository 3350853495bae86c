/*
 * Legend classification modes passed to ICalculadoraLegendas. The members take implicit values 0
 * through 9 in declaration order.
 */
namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public enum TypeLegend
{
    SameRange,
    Quantil,
    StandardDeviation,
    NaturalJenkBreaks,
    UniqueValue,
    SameRangeQuantil,
    StandardDeviationQuantil,
    ListFix,
    ListValues,
    ListPercent
}
