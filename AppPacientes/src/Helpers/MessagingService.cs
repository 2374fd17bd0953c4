using AppPacientes.Debug;
using AppPacientes.Models.Enums;
using System;
using Xamarin.Forms;

namespace AppPacientes.Helpers
{
    /// <summary>
    /// Clase que implementa la mensajería entre distintas partes de la app.
    /// </summary>
    public class MessagingService
    {
        /// <summary>
        /// Constructor de la clase.
        /// </summary>
        public MessagingService()
        {
        }

        /// <summary>
        /// Centro de mensajería utilizado para enviar los mensajes.
        /// </summary>
        IMessagingCenter _messagingCenter;

        /// <summary>
        /// Método para establecer el centro de mensajería.
        /// </summary>
        public void Initialize()
        {
            // Send does nothing until this method runs; it only logs at debug level. Subscribe and
            // Unsubscribe use the static MessagingCenter directly and work without it.
            _messagingCenter = MessagingCenter.Instance;
        }

        /// <summary>
        /// Método para enviar una notificación.
        /// </summary>
        /// <param name="messageType"></param>
        public void Send(Mensaje messageType)
        {
            try
            {
                if (_messagingCenter != null)
                {
                    // The message key is the enum name, so subscribers must use the same Mensaje
                    // value. This instance is the sender.
                    _messagingCenter.Send(this, messageType.ToString());
                }
                else
                {
                    Logger.LogDebug("Error en MessagingService->Send(): MessagingCenter no inicializado", null, nameof(Send));
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepción al enviar mensaje de tipo: {messageType}", ex, nameof(Send));
            }
        }

        /// <summary>
        /// Método para enviar una notificación con un parámetro asociado.
        /// </summary>
        /// <typeparam name="TArgs"></typeparam>
        /// <param name="messageType"></param>
        /// <param name="message"></param>
        public void Send<TArgs>(Mensaje messageType, TArgs message)
        {
            try
            {
                if (_messagingCenter != null)
                {
                    // Subscribers receive this only if they subscribed through Subscribe<T> with
                    // the same TArgs. A different T never matches.
                    _messagingCenter.Send(this, messageType.ToString(), message);
                }
                else
                {
                    Logger.LogDebug("Error en MessagingService->Send(): MessagingCenter no inicializado", null, nameof(Send));
                }
            }
            catch (Exception ex)
            {
                Logger.LogFatal($"Excepción al enviar mensaje de tipo: {messageType}", ex, nameof(Send));
            }
        }

        /// <summary>
        /// Método para suscribirse a las notificaciones recibidas.
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="callback"></param>
        public void Subscribe(Mensaje messageType, Action<MessagingService> callback)
        {
            // The subscriber is this instance, and senders are not filtered, so any
            // MessagingService that sends this message reaches the callback.
            MessagingCenter.Subscribe<MessagingService>(this, messageType.ToString(), (sender) =>
            {
                callback.Invoke(sender);

            });
        }

        /// <summary>
        /// Método para suscribirse a las notificaciones (con un parámetro asociado) recibidas.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="messageType"></param>
        /// <param name="callback"></param>
        public void Subscribe<T>(Mensaje messageType, Action<MessagingService, T> callback)
        {
            // The type T is part of the subscription key and must match the TArgs used by Send.
            MessagingCenter.Subscribe<MessagingService, T>(this, messageType.ToString(), (sender, message) =>
            {
                callback.Invoke(sender, message);

            });
        }

        /// <summary>
        /// Método para cancelar la suscripción.
        /// </summary>
        /// <param name="messageType"></param>
        public void Unsubscribe(Mensaje messageType)
        {
            // This removes only this instance's subscription without arguments. Subscriptions made
            // with Subscribe<T> need Unsubscribe<T>.
            MessagingCenter.Unsubscribe<MessagingService>(this, messageType.ToString());
        }

        /// <summary>
        /// Método para cancelar la suscripción.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="messageType"></param>
        public void Unsubscribe<T>(Mensaje messageType)
        {
            // Call this with the same T used in Subscribe<T>. Otherwise the subscription stays
            // active and keeps this instance referenced.
            MessagingCenter.Unsubscribe<MessagingService, T>(this, messageType.ToString());
        }
    }
}
