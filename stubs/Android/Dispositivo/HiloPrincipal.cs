// Stand-in for the main thread of an Android process: one thread running a looper, with a SynchronizationContext
// that posts to it, so awaits on the main thread come back to it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Dispositivo
{
    public class HiloPrincipal : SynchronizationContext
    {
        readonly BlockingCollection<Action> _cola = new BlockingCollection<Action>();
        Thread _hilo;
        int _pendientes;

        /// <summary>Trabajos encolados o en curso.</summary>
        public int Pendientes => _pendientes;

        /// <summary>Momento de la última vez que el hilo quedó sin trabajo.</summary>
        public DateTime UltimaActividad { get; private set; } = DateTime.UtcNow;

        public bool EsEsteHilo => Thread.CurrentThread == _hilo;

        public void Arrancar()
        {
            if (_hilo != null)
                return;
            _hilo = new Thread(Bucle) { IsBackground = true, Name = "main" };
            _hilo.Start();
        }

        /// <summary>Lo que se hace tras cada trabajo (el teléfono revisa qué página está delante).</summary>
        public Action TrasCadaTrabajo { get; set; }

        /// <summary>Pone el trabajo en la cola; false si el proceso ya ha terminado.</summary>
        public bool Encolar(Action accion)
        {
            if (_cola.IsAddingCompleted)
                return false;
            Interlocked.Increment(ref _pendientes);
            UltimaActividad = DateTime.UtcNow;
            try
            {
                _cola.Add(accion);
                return true;
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref _pendientes);
                return false;
            }
        }

        public void Detener() => _cola.CompleteAdding();

        public override void Post(SendOrPostCallback d, object state) => Encolar(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (EsEsteHilo)
            {
                d(state);
                return;
            }
            using (var hecho = new ManualResetEventSlim())
            {
                Exception error = null;
                if (!Encolar(() => { try { d(state); } catch (Exception ex) { error = ex; } finally { hecho.Set(); } }))
                    throw new InvalidOperationException("El proceso de la app ha terminado");
                // Como Android con una app que no responde (ANR): no se espera para siempre.
                if (!hecho.Wait(TimeSpan.FromSeconds(60)))
                    throw new TimeoutException("La app no responde");
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Ejecuta en el hilo principal y espera el resultado.</summary>
        public T Ejecutar<T>(Func<T> funcion)
        {
            if (_cola.IsAddingCompleted)
                throw new InvalidOperationException("El proceso de la app ha terminado");
            var resultado = default(T);
            Send(_ => resultado = funcion(), null);
            return resultado;
        }

        void Bucle()
        {
            SetSynchronizationContext(this);
            foreach (var accion in _cola.GetConsumingEnumerable())
            {
                try
                {
                    accion();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Excepción no controlada en el hilo principal: " + ex);
                }
                finally
                {
                    try
                    {
                        TrasCadaTrabajo?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Excepción al revisar la pantalla: " + ex);
                    }
                    Interlocked.Decrement(ref _pendientes);
                    UltimaActividad = DateTime.UtcNow;
                }
            }
        }
    }
}
