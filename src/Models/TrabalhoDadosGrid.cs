/*
 * One flat row per job for a grid, carrying the job identity, planning text, name and date
 * strings. The constructor does not set TiposAplicacao or IsChecked, so they start as null and
 * false.
 */
using System.Collections.Generic;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

/// <summary>
/// Flat row for the jobs grid; dates arrive already formatted as strings.
/// </summary>
public class TrabalhoDadosGrid
{
    public TrabalhoDadosGrid(
        IdentidadeTrabalho idTrabalho,
        string planejamento,
        string nomeTrabalho,
        string dataInicio,
        string dataFim
       
        )
    {
        IdTrabalho = idTrabalho;
        Planejamento = planejamento;
        NomeTrabalho = nomeTrabalho;
        DataInicio = dataInicio;
        DataFim = dataFim;

       
    }

    public IdentidadeTrabalho IdTrabalho { get; set; }
    /// <summary>
    /// Null until assigned after construction; readers must handle null.
    /// </summary>
    public IEnumerable<IdentidadeTipoAplicacao>? TiposAplicacao { get; set; }
    public bool IsChecked { get; set; }
    public string Planejamento { get; set; }
    public string NomeTrabalho { get; set; }
    public string DataInicio { get; set; }
    public string DataFim { get; set; }
}
