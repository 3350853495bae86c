// Stand-in for the maker's message contracts (not available): the job events of Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Eventos.
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Eventos;

/// <summary>The job <paramref name="Identidade"/> was created.</summary>
public sealed record TrabalhoCadastrado(IdentidadeTrabalho Identidade);

/// <summary>The job <paramref name="Identidade"/> was changed.</summary>
public sealed record TrabalhoAlterado(IdentidadeTrabalho Identidade);
