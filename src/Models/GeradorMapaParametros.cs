/*
 * Gathers the inputs for generating a map: an optional job, a date window and an application type.
 * DataInicial is computed on creation from the local clock as January 1 of the previous year.
 * DataFinal defaults to the epoch type's MaxDate.
 */
using System;
using Solribex.Mathematics.Model.TimeDate;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Models;

public class GeradorMapaParametros
{
    public Trabalho? Trabalho { get; set; }
    public DateTime DataInicial { get; set; } = new DateTime(DateTime.Now.Year-1, 1, 1);
    public DateTime DataFinal { get; set; } = CoarseSolribexEpochDateTime.MaxDate.ToDateTime();
    public IdentidadeTipoAplicacao IdentidadeTipoAplicativo { get; set; } = FabricaIdentidadeTipoAplicacao.Veiculo;
}
