/*
 * Loads three kinds of telemetry for one work session (intermittent summarized, point, and point
 * summarized) through the message bus, one page of 100 at a time, and feeds each page into the map
 * model. The three methods share one shape: request a page by offset, then stop with a log entry
 * on a failed query, a warning or an empty page. Otherwise, register every item's sensor values
 * through AddSensor, then hand the page to the matching collection of a device in
 * DispositivosTrabalhandoPorAplicacao. When no device matches, the page goes to a per-session
 * dictionary field instead. Each loop ends when a page comes back shorter than the page size.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.Legendas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasIntermitenteResumida.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontual.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasPontualResumida.Dados;
using Solribex.Mathematics.Model.Dimensions.Area;
using Solribex.Threading;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Mapas
{
	public partial class ModeloApresentacaoMapaTrabalho
	{
		/// <summary>
		/// Pages through intermittent summarized telemetry of sessaoDeTrabalho for device
		/// identidade. The first failed, warned or empty page ends the method with a log entry, and
		/// pages applied before it stay applied.
		/// </summary>
		private async Task BuscarTelemetriasIntermitenteResumida(IdentidadeDispositivo identidade, Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados.Trabalho? trabalho, TrabalhoPorAplicacao? trabalhoPorAplicacao, SessaoDeTrabalho sessaoDeTrabalho)
		{
			int currentPage = 0;
			// The offset sent is currentPage * pageSize: page 0 asks for items 0 to 99, and page 3
			// for the 100 items starting at 300.
			int pageSize = 100;
			while (true)
			{
				Result<PaginaResultado<TelemetriaIntermitenteResumida>, AvisosTelemetriaIntermitenteResumida> consultaTelemetria = await bus.Send<Result<PaginaResultado<TelemetriaIntermitenteResumida>, AvisosTelemetriaIntermitenteResumida>>(new ObterTodasTelemetriasIntermitenteResumidaPorSessaoDeTrabalho(identidade, sessaoDeTrabalho.Identidade, currentPage * pageSize, pageSize, isOnline)).WithSync();

				// TryGetValue returning false means the query itself failed, and the out warning
				// value is the reason named in the log.
				if (!consultaTelemetria.TryGetValue(out var telemetrias, out var avisosTelemetria))
				{
					await Log($"Erro ao carregar telemetrias intermitente resumida: {Enum.GetName(avisosTelemetria)}").WithSync();
					return;
				}
				// A successful result may still carry a warning; any value other than Nenhum is
				// treated as an incomplete read and ends the load.
				if (avisosTelemetria != AvisosTelemetriaIntermitenteResumida.Nenhum)
				{
					await Log($"Não foi possivel obter todas as telemetrias intermitente resumida para a itemSessao de trabalho: {trabalho.Nome}").WithSync();
					return;
				}

				// An empty page also ends the loop. When the total is an exact multiple of 100,
				// say 200 items, the third request (offset 200) comes back empty and the method
				// leaves through this branch with this message.
				if (telemetrias.Itens.Length == 0)
				{
					await Log($"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio} não possui telemetrias intermitente resumida.").WithSync();
					return;
				}

				// Only the first item's applying-device identity is matched against the device
				// list, and the whole page is routed by that single match.
				var dispositivoEncontrado = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(dispositivo => dispositivo.Identidade == telemetrias.Itens.ToArray()[0].IdentidadeSessao.IdentidadeDispositivoAplicando);

				// The sensor registration and collection updates below run after awaiting the
				// switch to the stored synchronizationContext.
				await ContextSwitcher.SwitchTo(synchronizationContext);
				foreach (TelemetriaIntermitenteResumida telemetria in telemetrias.Itens)
				{
					// Every item's sensor values are registered whether or not a device matched,
					// each with an area of zero hectares.
					await AddSensor(identidade, telemetria.ColecaoValorSensor, new Hectare(0)).WithSync();
				}
				if (dispositivoEncontrado != null)
				{
					var avs = dispositivoEncontrado.ColecaoTelemetriaIntermitenteResumida.AdicionarTelemetrias(telemetrias.Itens.ToEnumerable());
					// The legend is assigned before the add result is checked, so it is set even
					// when adding reports a warning.
					dispositivoEncontrado.ColecaoTelemetriaIntermitenteResumida.Legenda = legendTelemetriaIntermitenteResumida;

					// A warning while adding stops paging, and pages already added stay on the
					// device.
					if (avs != AvisosTelemetriaIntermitenteResumida.Nenhum)
					{
						await Log($"Não foi possivel adicionar telemetrias intermitente resumida ao dispositivo: {trabalho.Nome}").WithSync();
						return;
					}
				}
				else
				{

					// With no matching device, items accumulate under the session identity in
					// telemetriasIntermitenteResumida, and a missing key first gets an empty
					// collection.
					if (!telemetriasIntermitenteResumida.TryGetValue(sessaoDeTrabalho.Identidade, out var listaTelemetriasIntermitenteResumida))
					{
						listaTelemetriasIntermitenteResumida = [];
						telemetriasIntermitenteResumida[sessaoDeTrabalho.Identidade] = listaTelemetriasIntermitenteResumida;
					}

					// A null already stored under the key is left in place, and this page is not
					// kept.
					if (listaTelemetriasIntermitenteResumida != null)
					{
						// The stored collection is copied with ToList, extended and written back,
						// so after each page the entry is a new list holding every item so far:
						// 100, then 200, and so on.
						var listaTelemetrias = listaTelemetriasIntermitenteResumida.ToList();
						listaTelemetrias.AddRange(telemetrias.Itens.ToArray());
						telemetriasIntermitenteResumida[sessaoDeTrabalho.Identidade] = listaTelemetrias;
					}

				}

				await Log($"{telemetrias.Itens.Length} telemetrias intermitente resumida carregadas para itemSessao de trabalho {trabalho.Nome}").WithSync();
				// A short page, for example 37 items, is the last one; a full page of 100 moves on
				// to the next offset.
				if (telemetrias.Itens.Length < pageSize) break;
				currentPage++;

			}
		}

		/// <summary>
		/// Same paging and routing as the intermittent summarized loader, applied to point
		/// telemetry, the device's ColecaoTelemetriaPontual, legendTelemetriaPontual and the
		/// telemetriasPontual dictionary.
		/// </summary>
		private async Task BuscarTelemetriasPontual(IdentidadeDispositivo identidade, Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados.Trabalho? trabalho, TrabalhoPorAplicacao? trabalhoPorAplicacao, SessaoDeTrabalho sessaoDeTrabalho)
		{
			int currentPage = 0;
			int pageSize = 100;
			while (true)
			{
				Result<PaginaResultado<TelemetriaPontual>, AvisosTelemetriaPontual> consultaTelemetria = await bus.Send<Result<PaginaResultado<TelemetriaPontual>, AvisosTelemetriaPontual>>(new ObterTodasTelemetriasPontualPorSessaoDeTrabalho(identidade, sessaoDeTrabalho.Identidade, currentPage * pageSize, pageSize, isOnline)).WithSync();

				if (!consultaTelemetria.TryGetValue(out var telemetrias, out var avisosTelemetria))
				{
					await Log($"Erro ao carregar telemetrias pontual: {Enum.GetName(avisosTelemetria)}").WithSync();
					return;
				}
				// Any warning other than Nenhum on a successful page ends the load here as well.
				if (avisosTelemetria != AvisosTelemetriaPontual.Nenhum)
				{
					await Log($"Não foi possivel obter todas as telemetrias pontual para a itemSessao de trabalho: {trabalho.Nome}").WithSync();
					return;
				}

				if (telemetrias.Itens.Length == 0)
				{
					await Log($"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio} não possui telemetrias pontual").WithSync();
					return;
				}

				// The device is again chosen by the first item of the page only.
				var dispositivoEncontrado = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(dispositivo => dispositivo.Identidade == telemetrias.Itens.ToArray()[0].IdentidadeSessao.IdentidadeDispositivoAplicando);

				await ContextSwitcher.SwitchTo(synchronizationContext);
				foreach (TelemetriaPontual telemetria in telemetrias.Itens)
				{
					await AddSensor(identidade, telemetria.ColecaoValorSensor, new Hectare(0)).WithSync();
				}
				if (dispositivoEncontrado != null)
				{
					// Legend and add warning follow the same order as above: the legend is set
					// first, then the warning is checked.
					var avs = dispositivoEncontrado.ColecaoTelemetriaPontual.AdicionarTelemetrias(telemetrias.Itens.ToEnumerable());
					dispositivoEncontrado.ColecaoTelemetriaPontual.Legenda = legendTelemetriaPontual;

					if (avs != AvisosTelemetriaPontual.Nenhum)
					{
						await Log($"Não foi possivel adicionar telemetrias pontual ao dispositivo: {trabalho.Nome}").WithSync();
						return;
					}
				}
				else
				{

					// Unmatched pages are gathered per session in telemetriasPontual, with a fresh
					// list stored on every page.
					if (!telemetriasPontual.TryGetValue(sessaoDeTrabalho.Identidade, out var listaTelemetriasPontual))
					{
						listaTelemetriasPontual = [];
						telemetriasPontual[sessaoDeTrabalho.Identidade] = listaTelemetriasPontual;
					}

					if (listaTelemetriasPontual != null)
					{
						var listaTelemetrias = listaTelemetriasPontual.ToList();
						listaTelemetrias.AddRange(telemetrias.Itens.ToArray());
						telemetriasPontual[sessaoDeTrabalho.Identidade] = listaTelemetrias;
					}
				}

				await Log($"{telemetrias.Itens.Length} telemetrias pontual carregadas para itemSessao de trabalho {trabalho.Nome}").WithSync();
				// Paging stops after the first page holding fewer than 100 items.
				if (telemetrias.Itens.Length < pageSize) break;
				currentPage++;

			}
		}

		/// <summary>
		/// Same paging and routing again for point summarized telemetry, using
		/// ColecaoTelemetriaPontualResumida, legendTelemetriaPontualResumida and the
		/// telemetriasPontualResumida dictionary.
		/// </summary>
		private async Task BuscarTelemetriasPontualResumida(IdentidadeDispositivo identidade, Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados.Trabalho? trabalho, TrabalhoPorAplicacao? trabalhoPorAplicacao, SessaoDeTrabalho sessaoDeTrabalho)
		{
			int currentPage = 0;
			// With pageSize 100, the nth request (counting from 0) starts at offset n * 100.
			int pageSize = 100;
			while (true)
			{
				Result<PaginaResultado<TelemetriaPontualResumida>, AvisosTelemetriaPontualResumida> consultaTelemetria = await bus.Send<Result<PaginaResultado<TelemetriaPontualResumida>, AvisosTelemetriaPontualResumida>>(new ObterTodasTelemetriasPontualResumidaPorSessaoDeTrabalho(identidade, sessaoDeTrabalho.Identidade, currentPage * pageSize, pageSize, isOnline)).WithSync();

				if (!consultaTelemetria.TryGetValue(out var telemetrias, out var avisosTelemetria))
				{
					await Log($"Erro ao carregar telemetrias pontual resumida: {Enum.GetName(avisosTelemetria)}").WithSync();
					return;
				}
				if (avisosTelemetria != AvisosTelemetriaPontualResumida.Nenhum)
				{
					await Log($"Não foi possivel obter todas as telemetrias pontual resumida para a itemSessao de trabalho: {trabalho.Nome}").WithSync();
					return;
				}

				// An empty page ends the load with a log entry, including the empty page that
				// follows a full final page.
				if (telemetrias.Itens.Length == 0)
				{
					await Log($"Sessao de trabalho {sessaoDeTrabalho.Identidade.DataInicio} não possui telemetrias pontual resumida.").WithSync();
					return;
				}

				var dispositivoEncontrado = DispositivosTrabalhandoPorAplicacao.FirstOrDefault(dispositivo => dispositivo.Identidade == telemetrias.Itens.ToArray()[0].IdentidadeSessao.IdentidadeDispositivoAplicando);

				// Switching to the stored context comes before any sensor or collection change for
				// this page.
				await ContextSwitcher.SwitchTo(synchronizationContext);
				foreach (TelemetriaPontualResumida telemetria in telemetrias.Itens)
				{
					await AddSensor(identidade, telemetria.ColecaoValorSensor, new Hectare(0)).WithSync();
				}
				if (dispositivoEncontrado != null)
				{
					var avs = dispositivoEncontrado.ColecaoTelemetriaPontualResumida.AdicionarTelemetrias(telemetrias.Itens.ToEnumerable());
					dispositivoEncontrado.ColecaoTelemetriaPontualResumida.Legenda = legendTelemetriaPontualResumida;

					if (avs != AvisosTelemetriaPontualResumida.Nenhum)
					{
						await Log($"Não foi possivel adicionar telemetrias pontual resumida ao dispositivo: {trabalho.Nome}").WithSync();
						return;
					}
				}
				else
				{

					// Items for sessions without a matching device accumulate in
					// telemetriasPontualResumida under the session identity.
					if (!telemetriasPontualResumida.TryGetValue(sessaoDeTrabalho.Identidade, out var listaTelemetriasPontualResumida))
					{
						listaTelemetriasPontualResumida = [];
						telemetriasPontualResumida[sessaoDeTrabalho.Identidade] = listaTelemetriasPontualResumida;
					}

					if (listaTelemetriasPontualResumida != null)
					{
						var listaTelemetrias = listaTelemetriasPontualResumida.ToList();
						listaTelemetrias.AddRange(telemetrias.Itens.ToArray());
						telemetriasPontualResumida[sessaoDeTrabalho.Identidade] = listaTelemetrias;
					}
				}

				await Log($"{telemetrias.Itens.Length} telemetrias pontual resumida carregadas para itemSessao de trabalho {trabalho.Nome}").WithSync();
				// A page shorter than 100 items ends the loop; otherwise the next page is
				// requested.
				if (telemetrias.Itens.Length < pageSize) break;
				currentPage++;

			}
		}
	}
}
