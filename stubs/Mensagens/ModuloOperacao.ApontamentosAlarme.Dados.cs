// Stand-in for the maker's message contracts (not available): the alarm records of Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados.
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;

/// <summary>Occurrence <paramref name="Numero"/> of an alarm. In JSON: {"IdentidadeAlarme":{"Valor":1},"Numero":1}.</summary>
public sealed record IdentidadeApontamentoAlarme(IdentidadeAlarme IdentidadeAlarme, int Numero);

/// <summary>An alarm raised during a work session, with the sensor readings of that moment.</summary>
public sealed class ApontamentoAlarme : RegistroDaSessao
{
    public required IdentidadeApontamentoAlarme Identidade { get; init; }
    public ValorSensor[] ColecaoValorSensor { get; init; } = [];
}
