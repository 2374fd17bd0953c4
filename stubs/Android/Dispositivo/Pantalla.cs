// Stand-in for the phone's screen and touch: shows the page on top as text (title, toolbar, labels, buttons,
// entries, pickers, switches, list items, web views), numbering what can be touched, with the dialogs open over
// it and the keyboard; a touch taps, types, picks or toggles what a number or a text names. It also does what
// the Android renderers do for the pages: lays them out on the screen and tells them when they appear and
// disappear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    /// <summary>
    /// Keeps the pages last found on screen and compares them after each main-thread job, so
    /// Appearing and Disappearing fire only for pages that joined or left. Texto rebuilds the
    /// numbered touch targets on every call. A number given to Tocar refers to the last list built,
    /// while a text makes Tocar rebuild it first. While a dialog is open, only the buttons of the
    /// topmost dialog answer. A value can only go to entries, editors, pickers and date or time
    /// pickers. One field at a time holds the focus, and giving or taking it shows or hides the
    /// keyboard.
    /// </summary>
    public static class Pantalla
    {
        class Objetivo
        {
            public string Texto;
            public Element Elemento;
            public Func<string, string> Accion;
            public bool EnDialogo;
        }

        static readonly ConditionalWeakTable<object, View> _plantillas = new ConditionalWeakTable<object, View>();
        static readonly ConditionalWeakTable<DatePicker, Xamarin.Forms.Platform.Android.DatePickerRenderer> _renderers =
            new ConditionalWeakTable<DatePicker, Xamarin.Forms.Platform.Android.DatePickerRenderer>();
        static readonly PropertyInfo _plataformaActiva = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        static List<Page> _visibles = new List<Page>();
        static List<Page> _enPantalla = new List<Page>();
        static List<Objetivo> _objetivos = new List<Objetivo>();
        static VisualElement _foco;

        /// <summary>Si el teclado en pantalla está visible.</summary>
        public static bool TecladoVisible { get; set; }

        #region Páginas

        static Page Raiz()
        {
            var principal = Actividades.Actual == null ? null : Application.Current?.MainPage;
            return principal?.Navigation.ModalStack.LastOrDefault() ?? principal;
        }

        static List<Page> Cadena(Page pagina)
        {
            var cadena = new List<Page>();
            for (; pagina != null; pagina = (pagina as IPageContainer<Page>)?.CurrentPage ?? (pagina as FlyoutPage)?.Detail)
                cadena.Add(pagina);
            return cadena;
        }

        /// <summary>
        /// Las páginas en pantalla, de abajo arriba: la principal o la modal de arriba, con las que contiene; un popup
        /// (Xamarin.CommunityToolkit) es un diálogo de Android, y las páginas de debajo siguen en pantalla.
        /// </summary>
        static List<Page> EnPantalla()
        {
            var principal = Actividades.Actual == null ? null : Application.Current?.MainPage;
            var enPantalla = Cadena(principal);
            foreach (var modal in principal?.Navigation.ModalStack ?? (IReadOnlyList<Page>)Array.Empty<Page>())
                enPantalla = (modal.GetType().Namespace == "Xamarin.CommunityToolkit.Extensions" ? enPantalla : new List<Page>()).Concat(Cadena(modal)).ToList();
            return enPantalla;
        }

        /// <summary>La página de delante, si la app está en pantalla.</summary>
        public static Page Arriba() => _visibles.LastOrDefault();

        /// <summary>Tras cada trabajo del hilo principal: si cambia la página de delante, la coloca y avisa de su aparición.</summary>
        public static void Revisar()
        {
            var raiz = Raiz();
            var cadena = Cadena(raiz);
            var enPantalla = EnPantalla();
            if (enPantalla.SequenceEqual(_enPantalla))
                return;
            var anteriores = _enPantalla;
            _visibles = cadena;
            _enPantalla = enPantalla;
            Enfocar(null);
            foreach (var pagina in Enumerable.Reverse(anteriores).Where(p => !enPantalla.Contains(p)))
                ((IPageController)pagina).SendDisappearing();
            // The page tree is always laid out on a fixed 360 by 760 area instead of a measured
            // display, so every page sees the same screen size.
            raiz?.Layout(new Rectangle(0, 0, 360, 760));
            foreach (var pagina in enPantalla.Where(p => !anteriores.Contains(p)))
            {
                // Como al crear su renderer: las alertas y avisos de ocupado que la página tuviera pendientes se muestran.
                _plataformaActiva.SetValue(pagina, true);
                ((IPageController)pagina).SendAppearing();
            }
        }

        #endregion

        #region Texto

        /// <summary>El texto de la pantalla; numera lo que se puede tocar.</summary>
        public static string Texto()
        {
            _objetivos = new List<Objetivo>();
            var texto = new StringBuilder();
            var pagina = Arriba();
            if (pagina == null)
            {
                texto.AppendLine("(pantalla de inicio del teléfono: la app no está en pantalla)");
            }
            else
            {
                texto.AppendLine($"== {pagina.Title} [{pagina.GetType().Name}] ==");
                // La barra de navegación muestra la vista del título de la página, si la página la tiene.
                if (pagina.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(pagina) && NavigationPage.GetTitleView(pagina) is View barra)
                    Recorrer(texto, barra, 0);
                foreach (var item in _visibles.SelectMany(p => p.ToolbarItems).Where(i => i.IsEnabled))
                    Anotar(texto, 0, $"(menú) {item.Text ?? item.IconImageSource?.ToString()}", item, _ => Ejecutar(() => ((IMenuItemController)item).Activate()));
                if (_visibles.Any(p => p.IsBusy))
                    texto.AppendLine("(ocupado...)");
                Recorrer(texto, pagina, 0);
            }
            foreach (var dialogo in Dialogos.Abiertos)
            {
                texto.AppendLine("-- diálogo --");
                if (!string.IsNullOrEmpty(dialogo.Titulo))
                    texto.AppendLine(dialogo.Titulo);
                if (!string.IsNullOrEmpty(dialogo.Mensaje))
                    texto.AppendLine(dialogo.Mensaje);
                foreach (var boton in dialogo.Botones)
                    Anotar(texto, 0, $"(botón) {boton}", null, _ => Ejecutar(() => Dialogos.Cerrar(boton)), dialogo == Dialogos.Abiertos.Last());
            }
            if (TecladoVisible)
                texto.AppendLine("(teclado en pantalla)");
            return texto.ToString();
        }

        static void Anotar(StringBuilder texto, int nivel, string linea, Element elemento, Func<string, string> accion, bool enDialogo = false)
        {
            _objetivos.Add(new Objetivo { Texto = linea, Elemento = elemento, Accion = accion, EnDialogo = enDialogo });
            texto.Append(' ', nivel * 2).AppendLine($"[{_objetivos.Count}] {linea}");
        }

        static string Ejecutar(Action accion)
        {
            accion();
            return null;
        }

        static IEnumerable<Element> Hijos(Element elemento) => ((IElementController)elemento).LogicalChildren;

        static bool Tocable(View vista) => vista.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Textos(Element elemento)
        {
            var textos = Textos(elemento, false);
            return textos.Length > 0 ? textos : Textos(elemento, true);
        }

        /// <summary>Los textos visibles de un elemento y su interior (o, si no los hay, sus imágenes).</summary>
        static string Textos(Element elemento, bool imagenes)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return "";
            var propio = (elemento is Label etiqueta ? TextoDe(etiqueta) : null) ?? (elemento as Button)?.Text
                ?? (imagenes ? ((elemento as Image)?.Source as FileImageSource)?.File : null);
            return string.Join(" ", new[] { propio }.Concat(Hijos(elemento).Select(h => Textos(h, imagenes))).Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()));
        }

        /// <summary>Lo que se lee de una página HTML: su texto, sin cabecera ni etiquetas.</summary>
        static string TextoHtml(string html)
        {
            if (html == null)
                return null;
            var cuerpo = Regex.Replace(Regex.Replace(html, "<head.*?</head>", "", RegexOptions.Singleline), "<[^>]+>", " ");
            return Regex.Replace(WebUtility.HtmlDecode(cuerpo), "\\s+", " ").Trim();
        }

        /// <summary>El texto de una etiqueta como se lee (el de una etiqueta HTML, sin etiquetas).</summary>
        static string TextoDe(Label etiqueta) => etiqueta.FormattedText?.ToString() ?? (etiqueta.TextType == TextType.Html ? TextoHtml(etiqueta.Text) : etiqueta.Text);

        /// <summary>
        /// Un botón de otro color que los desactivados de su rejilla: así marca un calendario sus días
        /// (los de fuera del mes, desactivados, llevan el fondo de los demás días).
        /// </summary>
        static bool Marcado(Button boton) => boton.IsEnabled && boton.Parent is Grid rejilla
            && rejilla.Children.OfType<Button>().FirstOrDefault(b => !b.IsEnabled) is Button apagado && boton.BackgroundColor != apagado.BackgroundColor;

        static string Desactivado(VisualElement elemento) => elemento.IsEnabled ? "" : " (desactivado)";

        static void Recorrer(StringBuilder texto, Element elemento, int nivel)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return;
            switch (elemento)
            {
                case Button boton:
                    Anotar(texto, nivel, $"(botón) {boton.Text ?? (boton.ImageSource as FileImageSource)?.File}{Desactivado(boton)}{(Marcado(boton) ? " (marcado)" : "")}", boton,
                        _ => boton.IsEnabled ? Ejecutar(() => ((IButtonController)boton).SendClicked()) : "El botón está desactivado");
                    return;
                case ImageButton imagen:
                    Anotar(texto, nivel, $"(botón) {(imagen.Source as FileImageSource)?.File}", imagen, _ => Ejecutar(() => ((IButtonController)imagen).SendClicked()));
                    return;
                case Entry campo:
                    Anotar(texto, nivel, $"(campo) {campo.Placeholder}: «{(campo.IsPassword ? new string('•', campo.Text?.Length ?? 0) : campo.Text)}»{(campo.IsEnabled && !campo.IsReadOnly ? "" : " (desactivado)")}",
                        campo, valor => Escribir(campo, valor));
                    return;
                case Editor editor:
                    Anotar(texto, nivel, $"(texto) {editor.Placeholder}: «{editor.Text}»", editor, valor => Escribir(editor, valor));
                    return;
                case Picker lista:
                    Anotar(texto, nivel, $"(lista) {lista.Title}: {(lista.SelectedIndex >= 0 && lista.SelectedIndex < lista.Items.Count ? lista.Items[lista.SelectedIndex] : "-")}  {{{string.Join(" | ", lista.Items)}}}{Desactivado(lista)}",
                        lista, valor => Elegir(lista, valor));
                    return;
                case DatePicker fecha:
                    Anotar(texto, nivel, $"(fecha) {fecha.Date.ToString("dd/MM/yyyy")} [calendario en {RendererDe(fecha).Control.TextLocale}]{Desactivado(fecha)}", fecha, valor => Elegir(fecha, valor));
                    return;
                case TimePicker hora:
                    Anotar(texto, nivel, $"(hora) {DateTime.Today.Add(hora.Time):HH:mm}{Desactivado(hora)}", hora, valor => Elegir(hora, valor));
                    return;
                case Switch interruptor:
                    Anotar(texto, nivel, $"(interruptor) {(interruptor.IsToggled ? "sí" : "no")}", interruptor, _ => Ejecutar(() => interruptor.IsToggled = !interruptor.IsToggled));
                    return;
                case CheckBox casilla:
                    Anotar(texto, nivel, $"(casilla) {(casilla.IsChecked ? "[x]" : "[ ]")}", casilla, _ => Ejecutar(() => casilla.IsChecked = !casilla.IsChecked));
                    return;
                case WebView web:
                    texto.Append(' ', nivel * 2).AppendLine($"(web) {(web.Source as UrlWebViewSource)?.Url ?? "página HTML"}{(TextoHtml((web.Source as HtmlWebViewSource)?.Html) is string html ? ": " + html : "")}");
                    return;
                case ActivityIndicator indicador:
                    if (indicador.IsRunning)
                        texto.Append(' ', nivel * 2).AppendLine("(cargando...)");
                    return;
                case ListView listaVista:
                    RecorrerLista(texto, listaVista, nivel);
                    return;
                case ItemsView coleccion:
                    RecorrerColeccion(texto, coleccion, nivel);
                    return;
                case View vista when Tocable(vista) && vista.IsEnabled:
                    Anotar(texto, nivel, $"(toque) {Textos(vista)}", vista, _ => Tocar(vista));
                    RecorrerInteriores(texto, vista, nivel + 1);
                    return;
                case Label etiqueta:
                    var contenido = TextoDe(etiqueta);
                    if (!string.IsNullOrWhiteSpace(contenido))
                        texto.Append(' ', nivel * 2).AppendLine(contenido.Trim());
                    return;
            }
            foreach (var hijo in Hijos(elemento).ToList())
                Recorrer(texto, hijo, nivel);
        }

        /// <summary>Dentro de algo que se toca entero, sólo lo que se toca aparte.</summary>
        static void RecorrerInteriores(StringBuilder texto, Element elemento, int nivel)
        {
            foreach (var hijo in Hijos(elemento).ToList())
            {
                if (hijo is VisualElement visual && !visual.IsVisible)
                    continue;
                if (hijo is Button || hijo is ImageButton || hijo is InputView || hijo is Picker || hijo is DatePicker || hijo is TimePicker
                    || hijo is Switch || hijo is CheckBox || (hijo is View vista && Tocable(vista)))
                    Recorrer(texto, hijo, nivel);
                else
                    RecorrerInteriores(texto, hijo, nivel);
            }
        }

        static void RecorrerLista(StringBuilder texto, ListView lista, int nivel)
        {
            if (lista.Header is View cabecera)
                Recorrer(texto, cabecera, nivel);
            var celdas = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            var grupos = lista.IsGroupingEnabled ? Enumerable.Range(0, celdas.Count).Select(g => celdas.GetGroup(g)).ToList() : new List<ITemplatedItemsList<Cell>> { celdas };
            for (var g = 0; g < grupos.Count; g++)
            {
                if (lista.IsGroupingEnabled)
                    texto.Append(' ', nivel * 2).AppendLine("-- " + ((grupos[g].HeaderContent as TextCell)?.Text ?? Textos((Element)(grupos[g].HeaderContent as ViewCell)?.View ?? new Label())));
                for (var i = 0; i < grupos[g].Count; i++)
                {
                    var celda = grupos[g][i];
                    int grupo = g, indice = i;
                    var descripcion = celda is TextCell celdaTexto ? $"{celdaTexto.Text} {celdaTexto.Detail}".Trim() : Textos((celda as ViewCell)?.View ?? (Element)celda);
                    // Una fila cuyo contenido tiene su propio toque lo recibe él, como en Android (la fila no se toca).
                    var contenido = (celda as ViewCell)?.View;
                    Anotar(texto, nivel, "(elemento) " + descripcion, celda, _ => contenido != null && Tocable(contenido) ? Tocar(contenido) : Ejecutar(() =>
                    {
                        if (lista.IsGroupingEnabled)
                            lista.NotifyRowTapped(grupo, indice, celda);
                        else
                            lista.NotifyRowTapped(indice, celda);
                    }));
                    if ((celda as ViewCell)?.View != null)
                        RecorrerInteriores(texto, ((ViewCell)celda).View, nivel + 1);
                }
            }
            if (lista.Footer is View pie)
                Recorrer(texto, pie, nivel);
        }

        static void RecorrerColeccion(StringBuilder texto, ItemsView coleccion, int nivel)
        {
            foreach (var item in coleccion.ItemsSource?.Cast<object>().ToList() ?? new List<object>())
            {
                if (!_plantillas.TryGetValue(item, out var vista))
                {
                    var plantilla = coleccion.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, coleccion) : coleccion.ItemTemplate;
                    vista = plantilla?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    vista.BindingContext = item;
                    vista.Parent = coleccion;
                    _plantillas.Add(item, vista);
                }
                if (coleccion is SelectableItemsView seleccionable && seleccionable.SelectionMode != SelectionMode.None)
                {
                    Anotar(texto, nivel, "(elemento) " + Textos(vista), vista, _ => Ejecutar(() => seleccionable.SelectedItem = item));
                    RecorrerInteriores(texto, vista, nivel + 1);
                }
                else
                {
                    Recorrer(texto, vista, nivel);
                }
            }
        }

        static Xamarin.Forms.Platform.Android.DatePickerRenderer RendererDe(DatePicker fecha)
        {
            if (!_renderers.TryGetValue(fecha, out var renderer))
            {
                var tipo = Registrar.Registered.GetHandlerType(typeof(DatePicker)) ?? typeof(Xamarin.Forms.Platform.Android.DatePickerRenderer);
                renderer = (Xamarin.Forms.Platform.Android.DatePickerRenderer)Activator.CreateInstance(tipo, Android.App.Application.Context);
                renderer.SetElement(fecha);
                _renderers.Add(fecha, renderer);
            }
            return renderer;
        }

        #endregion

        #region Tacto

        static string Tocar(View vista)
        {
            Enfocar(null);
            foreach (var toque in vista.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                toque.SendTapped(vista);
            return null;
        }

        static void Enfocar(VisualElement elemento)
        {
            if (_foco == elemento)
                return;
            var anterior = _foco;
            _foco = elemento;
            ((IVisualElementController)anterior)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            ((IVisualElementController)elemento)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            var decor = Actividades.Actual?.Window.DecorView;
            if (decor != null)
                decor.Focused = elemento == null ? null : new Android.Widget.EditText();
            TecladoVisible = elemento != null;
        }

        /// <summary>Quita el foco al campo que lo tiene (la vista raíz pierde el foco).</summary>
        internal static void QuitarFoco() => Enfocar(null);

        static string Escribir(InputView campo, string valor)
        {
            if (!campo.IsEnabled || campo.IsReadOnly)
                return "El campo está desactivado";
            Enfocar(campo);
            campo.Text = valor;
            return null;
        }

        static string Elegir(VisualElement elemento, string valor)
        {
            if (!elemento.IsEnabled)
                return "El selector está desactivado";
            Enfocar(null);
            switch (elemento)
            {
                case Picker lista:
                    var indice = lista.Items.IndexOf(lista.Items.FirstOrDefault(i => string.Equals(i, valor, StringComparison.OrdinalIgnoreCase))
                        ?? lista.Items.FirstOrDefault(i => i.IndexOf(valor, StringComparison.OrdinalIgnoreCase) >= 0));
                    if (indice < 0)
                        return $"La lista no tiene «{valor}»";
                    lista.SelectedIndex = indice;
                    return null;
                case DatePicker fecha when DateTime.TryParseExact(valor, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dia):
                    fecha.Date = dia;
                    return null;
                case TimePicker hora when DateTime.TryParseExact(valor, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var momento):
                    hora.Time = momento.TimeOfDay;
                    return null;
                default:
                    return $"No se puede elegir «{valor}» ahí (fechas dd/MM/aaaa, horas HH:mm)";
            }
        }

        /// <summary>
        /// Toca lo que nombra el objetivo (su número en la última pantalla, o un texto: igual o contenido)
        /// con el valor dado (texto a escribir, opción a elegir). Devuelve null o el error.
        /// </summary>
        public static string Tocar(string objetivo, string valor = null)
        {
            if (!int.TryParse(objetivo, out var numero))
            {
                Texto();
                var candidatos = _objetivos.Where(o => o.EnDialogo || Dialogos.Abiertos.Count == 0).Where(o => valor == null || o.Elemento is InputView || o.Elemento is Picker || o.Elemento is DatePicker || o.Elemento is TimePicker).ToList();
                var encontrado = candidatos.FirstOrDefault(o => Limpio(o.Texto).Equals(objetivo.Trim(), StringComparison.OrdinalIgnoreCase))
                    ?? candidatos.FirstOrDefault(o => o.Texto.IndexOf(objetivo.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
                if (encontrado == null)
                    return $"No hay nada con «{objetivo}» en la pantalla";
                numero = _objetivos.IndexOf(encontrado) + 1;
            }
            if (numero < 1 || numero > _objetivos.Count)
                return $"No hay nada con el número {numero} en la pantalla";
            if (Dialogos.Abiertos.Count > 0 && !_objetivos[numero - 1].EnDialogo)
                return "Hay un diálogo abierto: responda a él o pulse atrás";
            if (valor != null && !(_objetivos[numero - 1].Elemento is InputView || _objetivos[numero - 1].Elemento is Picker
                || _objetivos[numero - 1].Elemento is DatePicker || _objetivos[numero - 1].Elemento is TimePicker))
                return $"El {numero} no es un campo ni una lista";
            return _objetivos[numero - 1].Accion(valor);
        }

        /// <summary>El texto de un objetivo sin su clase: "(botón) Aceptar" es "Aceptar".</summary>
        static string Limpio(string texto) => texto.StartsWith("(") && texto.Contains(") ") ? texto.Substring(texto.IndexOf(") ") + 2).Trim() : texto.Trim();

        /// <summary>La tecla intro del teclado en pantalla: completa el campo que tiene el foco.</summary>
        public static string Intro()
        {
            if (!TecladoVisible || !(_foco is Entry campo))
                return "No hay teclado en pantalla";
            campo.SendCompleted();
            return null;
        }

        /// <summary>El botón atrás: cierra el diálogo de delante, esconde el teclado o llega a la actividad.</summary>
        public static string Atras()
        {
            if (Dialogos.Abiertos.Count > 0)
                Dialogos.Cerrar(null);
            else if (TecladoVisible)
                TecladoVisible = false;
            else if (Actividades.Actual != null)
                Actividades.Actual.OnBackPressed();
            else
                return "La app no está en pantalla";
            return null;
        }

        #endregion
    }
}
