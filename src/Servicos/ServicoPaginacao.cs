using System;
using System.Collections.Generic;
using System.Linq;
using Solribex.Maquina.Agromapas.ModeloApresentacao.Interfaces;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Servicos
{
    /// <summary>
    /// Serviço para paginar eventos de acordo com as páginas
    /// </summary>
    /// <typeparam name="T">Tipo a ser aplicado</typeparam>
    public class ServicoPaginacao<T> : IServicoPaginacao<T>
    {
        /// <summary>
        /// Lista de itens
        /// </summary>
        private readonly IList<T> itens;

        /// <summary>
        /// Pagina os itens com a quantidade de itens por página
        /// </summary>
        public ServicoPaginacao(IEnumerable<T> itens, int itensPorPagina)
        {
            this.itens = itens.ToList();
            DefineItensPorPagina(itensPorPagina);
        }

        /// <summary>
        /// Total de páginas
        /// </summary>
        public int TotalPaginas => (int)Math.Ceiling((double)itens.Count / ItensPorPagina);

        /// <summary>
        /// Indica se é a primeira página
        /// </summary>
        public bool PrimeiraPagina { get; set; }

        /// <summary>
        /// Indica se é a última página
        /// </summary>
        public bool UltimaPagina { get; set; }

        /// <summary>
        /// Página atual
        /// </summary>
        public int PaginaAtual { get; set; }

        /// <summary>
        /// Lista da página atual
        /// </summary>
        public IEnumerable<T> ListaPaginaAtual => ObtemPaginaAtual();

        /// <inheritdoc/>
        public int ItensPorPagina { get; private set; }

        /// <inheritdoc/>
        public void DefinePaginaCorrente(int paginaAtual)
        {
            paginaAtual = paginaAtual < 1 ? 1 : paginaAtual;
            // This runs after the lower clamp, so with an empty list TotalPaginas is 0 and the
            // page ends as 0, making both flags true.
            paginaAtual = paginaAtual > TotalPaginas ? TotalPaginas : paginaAtual;

            PrimeiraPagina = paginaAtual <= 1;
            UltimaPagina = paginaAtual == TotalPaginas;
            PaginaAtual = paginaAtual;
        }

        /// <inheritdoc/>
        public IEnumerable<T> ObtemPaginaAtual()
        {
            // With 11 items and 5 per page, page 3 skips 10 and takes 5, yielding the single last
            // item.
            return itens.Skip((PaginaAtual - 1) * ItensPorPagina).Take(ItensPorPagina);
        }

        /// <inheritdoc/>
        public void DefineItensPorPagina(int itensPorPagina)
        {
            // A non-positive size falls back to 5, which keeps TotalPaginas from dividing by zero.
            if (itensPorPagina <= 0) ItensPorPagina = 5;
            else ItensPorPagina = itensPorPagina;
            // Back to the first page, with PrimeiraPagina and UltimaPagina set for it.
            DefinePaginaCorrente(1);
        }
    }
}
