/*
 * Paging contract over items of type T. Callers set the page size and current page, then read the
 * items of the current page.
 */
using System.Collections.Generic;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;

public interface IServicoPaginacao<T>
{
    int TotalPaginas { get; }
    int PaginaAtual { get; }
    int ItensPorPagina { get; }

    void DefinePaginaCorrente(int paginaAtual);
    IEnumerable<T> ObtemPaginaAtual();
    void DefineItensPorPagina(int itensPorPagina);
}
