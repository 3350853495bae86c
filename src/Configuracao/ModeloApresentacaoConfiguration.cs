/*
 * Builds a ResourceManager for the current thread's culture and keeps the message bus for device
 * lookups. InformacoesDispositivo chains three bus requests: the device serial number, then the
 * device info for that serial, then the client for the info's serial. Each step runs only if the
 * one before it succeeded.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Maquina.Agromapas.ModeloApresentacao.Configuracao;

public sealed class ModeloApresentacaoConfiguration
{
    private const string DefaultCulture = "pt-BR";
    private readonly Bus bus;
    /// <summary>
    /// Lookup is by exact culture name and a missing key yields null. So "fr-FR" finds no entry and
    /// falls back to the pt-BR base name, while plain "fr" matches.
    /// </summary>
    private readonly Hashtable resources = new()
    {
        { DefaultCulture, "Solribex.Maquina.ModeloApresentacao.Resources.pt-BR" },
        { "en-US", "Solribex.Maquina.ModeloApresentacao.Resources.en-US" },
        { "es-ES", "Solribex.Maquina.ModeloApresentacao.Resources.es-ES" },
        { "it-IT", "Solribex.Maquina.ModeloApresentacao.Resources.it-IT" },
        { "de-DE", "Solribex.Maquina.ModeloApresentacao.Resources.de-DE" },
        { "ms", "Solribex.Maquina.ModeloApresentacao.Resources.ms" },
        { "fr", "Solribex.Maquina.ModeloApresentacao.Resources.fr" },
        { "ru-RU", "Solribex.Maquina.ModeloApresentacao.Resources.ru-RU" },
        { "id-ID", "Solribex.Maquina.ModeloApresentacao.Resources.id-ID" }
    };
    /// <summary>
    /// Holds the last serial number that was obtained successfully. A later failed request does not
    /// clear it.
    /// </summary>
    private NumeroSerieDoDispositivo numeroSerieDispositivo;

    public ModeloApresentacaoConfiguration(Bus bus)
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        var resourceName = resources[DefaultCulture]?.ToString() ?? string.Empty;

        // The culture is read only once, at construction. Changing the thread culture afterwards
        // does not switch the resources.
        Resources = new ResourceManager(resources[culture.Name]?.ToString() ?? resourceName, Assembly.GetExecutingAssembly());
        this.bus = bus;
    }

    public ResourceManager Resources { get; private set; }
    internal async Task<InformacoesDispositivo> InformacoesDispositivo()
    {
        // Stays at the type's default value when the serial-number or info request fails.
        var informacoesDispositivo = default (InformacoesDispositivo);
        var numeroSerie = await bus.Send(new ObterNumeroSerieDoDispositivo());

        if (numeroSerie.IsSuccess)
        {
            numeroSerieDispositivo = numeroSerie.Value;

            var info = await bus.Send(new ObterInformacoesDispositivo(numeroSerieDispositivo));

            if (info.IsSuccess)
            {
                informacoesDispositivo = info.Value;

                // The client is looked up by the serial carried in the returned info, not the one
                // sent. The lookup is skipped when that serial is null or empty.
                if (!String.IsNullOrEmpty(informacoesDispositivo.NumeroSerie))
                {
                    var cliente = await bus.Send(new ObterClientePorDispositivo(informacoesDispositivo.NumeroSerie));

                    // If the client request fails, ClienteChave is left untouched and the info is
                    // still returned.
                    if(cliente.IsSuccess)
                    {
                        informacoesDispositivo.ClienteChave = cliente.Value.Chave;
                    }
                }

            }
        }
        return informacoesDispositivo;
    }
}
