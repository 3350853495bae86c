// Stand-in for the maker's message contracts (not available): the sensor query of Solribex.Maquina.Mensagens.ModuloControlador.Sensores.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;

namespace Solribex.Maquina.Mensagens.ModuloControlador.Sensores;

/// <summary>Warnings of the sensor query; <see cref="Nulo"/> is success.</summary>
public enum AvisosSensor { Nulo, NaoEncontrado }

/// <summary>Gets the sensor <paramref name="Identidade"/>.</summary>
public sealed record ObterSensor(IdentidadeDispositivo Solicitante, IdentidadeSensor Identidade) : IRequest<Result<Sensor, AvisosSensor>>;
