/*
 * Wraps PowerPoint's COM object model in thin late-bound classes, each holding one raw COM object
 * and forwarding its members by name through Type.InvokeMember, so no interop types are needed at
 * compile time. Control starts at PowerPointApp, which launches the application from its ProgID,
 * then runs down through the presentations collection, a presentation, its slides, page setup and
 * slide master, to shape collections, shape ranges and single shapes. Each step returns a new
 * wrapper around whatever COM object the call produced. Apart from the child wrappers fetched once
 * in the ppSlide, ppMaster and ppPresentation constructors, nothing is cached, so every property
 * read or write is a live call into PowerPoint. Indexers take zero-based positions and add one for
 * PowerPoint's one-based Item, and tri-state results become bool by treating anything other than
 * msoFalse as true.
 */
namespace LANROTOR {
    using System;

    /// <summary>
    ///     This is the class the represents shaperange.
    /// </summary>
    public sealed class ppShapeRange {
        /// <summary>
        ///     The shaperange instance.
        /// </summary>
        private readonly object shapeRange;

        /// <summary>
        ///     Constructor for the class.
        /// </summary>
        /// <param name="shapeRange">The shape range with which to initialize.</param>
        public ppShapeRange(object shapeRange) {
            // The object is stored as given and is not checked. A null here only fails later, with
            // a NullReferenceException on the first member call, because each call starts with
            // GetType on it.
            this.shapeRange = shapeRange;
        }

        /// <summary>
        ///     Distributes the shapes in this range.
        /// </summary>
        /// <param name="distribute">The distribute.</param>
        public void Distribute(Distribute distribute) {
            // The second argument, msoTrue, is PowerPoint's RelativeTo flag, so spacing is
            // measured against the slide edges rather than only between the outermost shapes. The
            // enum values are boxed into the array, and late binding passes them as their numeric
            // values.
            object[] args = {distribute, MsoTriState.msoTrue};
            // The member is resolved by name at run time, so a misspelled name or a wrong argument
            // count shows up only as an exception thrown from this call, not at compile time.
            this.shapeRange.GetType().InvokeMember(
                "Distribute",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this.shapeRange,
                args);
        }

        /// <summary>
        ///     Groups the shape range.
        /// </summary>
        /// <returns>Shape of this shape range.</returns>
        public ppShape Group() {
            // PowerPoint's Group returns one new grouped shape, and it is wrapped at once so
            // callers never handle the raw COM object. The ranges and shapes that existed before
            // the call are not updated by this wrapper.
            return new ppShape(
                this.shapeRange.GetType().InvokeMember(
                    "Group",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.shapeRange,
                    null));
        }

        /// <summary>
        ///     Fill for this ShapeRange.
        /// </summary>
        public ppFillFormat Fill {
            // Each read makes a new ppFillFormat around a freshly fetched COM fill object, so two
            // reads give two distinct wrappers.
            get {
                return new ppFillFormat(
                    this.shapeRange.GetType().InvokeMember(
                        "Fill",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.shapeRange,
                        null));
            }
        }

        /// <summary>
        ///     Returns the count of shapes in this range.
        /// </summary>
        public int Count {
            // The count comes from PowerPoint on every read. The cast unboxes, so it needs the
            // call to return a boxed int exactly, and any other numeric type throws
            // InvalidCastException.
            get {
                return
                    (int)
                    this.shapeRange.GetType().InvokeMember(
                        "Count",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.shapeRange,
                        null);
            }
        }

        /// <summary>
        /// Positions are zero-based here but one-based in PowerPoint, so valid indexes run from 0
        /// to Count − 1.
        /// </summary>
        public ppShape this[int index] {
            get {
                // Turns the zero-based index into PowerPoint's one-based one: index 0 asks for
                // Item(1), and index 2 for Item(3). Passing Count or more, or a negative index,
                // leaves PowerPoint to reject the call.
                object[] args = {index + 1};
                return new ppShape(
                    this.shapeRange.GetType().InvokeMember(
                        "Item",
                        System.Reflection.BindingFlags.InvokeMethod,
                        null,
                        this.shapeRange,
                        args));
            }
        }

        /// <summary>
        /// For a range, PowerPoint reports and moves the bounding box of all its shapes together,
        /// in points.
        /// </summary>
        public float Left {
            get {
                // The (float) cast is an unboxing, so the COM call must return a boxed Single. A
                // double or int result would throw InvalidCastException rather than convert.
                return (float)this.shapeRange.GetType().InvokeMember(
                    "Left",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shapeRange,
                    null);
            }

            // The new value is boxed as a float and handed to PowerPoint, which moves the whole
            // range so that its left edge lands there.
            set {
                object[] args = {value};
                this.shapeRange.GetType().InvokeMember(
                    "Left",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shapeRange,
                    args);
            }
        }

        /// <summary>
        /// Same pattern as Left: one COM round trip per get or set, with no local copy kept between
        /// calls.
        /// </summary>
        public float Top {
            get {
                return (float)this.shapeRange.GetType().InvokeMember(
                    "Top",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shapeRange,
                    null);
            }

            set {
                object[] args = {value};
                this.shapeRange.GetType().InvokeMember(
                    "Top",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shapeRange,
                    args);
            }
        }

        /// <summary>
        /// Setting Width on a range resizes it as one block. How the shapes inside are scaled is
        /// left to PowerPoint.
        /// </summary>
        public float Width {
            get {
                return (float)this.shapeRange.GetType().InvokeMember(
                    "Width",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shapeRange,
                    null);
            }

            set {
                object[] args = {value};
                this.shapeRange.GetType().InvokeMember(
                    "Width",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shapeRange,
                    args);
            }
        }

        /// <summary>
        /// Height follows the same live get and set pattern as Width, again with no value held in
        /// this wrapper.
        /// </summary>
        public float Height {
            get {
                return (float)this.shapeRange.GetType().InvokeMember(
                    "Height",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shapeRange,
                    null);
            }

            set {
                object[] args = {value};
                this.shapeRange.GetType().InvokeMember(
                    "Height",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shapeRange,
                    args);
            }
        }
    }

    /// <summary>
    ///     The class to represent a PowerPoint Shape object.
    /// </summary>
    public sealed class ppShape {
        /// <summary>
        /// The COM Shape this wrapper forwards every member to. It is set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly object shape;

        /// <summary>
        ///     Creates an instance of the ppShape class.
        /// </summary>
        /// <param name="shape">The shape with which to initialize the class.</param>
        public ppShape(object shape) {
            this.shape = shape;
        }

        /// <summary>
        ///     Whether this shape has a text frame.
        /// </summary>
        public bool HasTextFrame {
            // The unboxing cast expects the COM call to return the MsoTriState enum or its
            // underlying int. Either way it then compares as a tri-state value.
            get {
                var result =
                (MsoTriState)
                this.shape.GetType().InvokeMember(
                    "HasTextFrame",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shape,
                    null);
                // Compares against msoFalse rather than testing for msoTrue, so msoMixed or any
                // other non-false value counts as having a text frame.
                return result != MsoTriState.msoFalse;
            }
        }

        /// <summary>
        ///     Returns the text frame, if there is one.
        /// </summary>
        public ppTextFrame TextFrame {
            // Tests HasTextFrame first, which costs two COM calls when a frame exists, and returns
            // null instead of letting PowerPoint throw for shapes that have no frame.
            get {
                if (this.HasTextFrame) {
                    return new ppTextFrame(
                        this.shape.GetType().InvokeMember(
                            "TextFrame",
                            System.Reflection.BindingFlags.GetProperty,
                            null,
                            this.shape,
                            null));
                }

                // Callers must check for null here, since shapes without a text frame, such as
                // pictures, end up on this path.
                return null;
            }
        }

        /// <summary>
        ///     Whether this shape has a table.
        /// </summary>
        public bool HasTable {
            // Works like HasTextFrame: any tri-state value other than msoFalse is read as true.
            get {
                var result =
                (MsoTriState)
                this.shape.GetType().InvokeMember(
                    "HasTable",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shape,
                    null);
                return result != MsoTriState.msoFalse;
            }
        }

        /// <summary>
        ///     Returns the table, if there is one.
        /// </summary>
        public ppTable Table {
            // Guarded by HasTable so that shapes that are not tables give null rather than a COM
            // exception.
            get {
                if (this.HasTable) {
                    return new ppTable(
                        this.shape.GetType().InvokeMember(
                            "Table",
                            System.Reflection.BindingFlags.GetProperty,
                            null,
                            this.shape,
                            null));
                }

                // A null result means the shape holds no table. Callers must test for it before
                // using any ppTable member.
                return null;
            }
        }

        /// <summary>
        /// Position and size of a single shape, in points, each read or written straight through to
        /// PowerPoint.
        /// </summary>
        public float Left {
            get {
                return (float)this.shape.GetType().InvokeMember(
                    "Left",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shape,
                    null);
            }

            set {
                object[] args = {value};
                this.shape.GetType().InvokeMember(
                    "Left",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shape,
                    args);
            }
        }

        /// <summary>
        /// Top is read and written live, like Left, with the same exact-float unboxing on get.
        /// </summary>
        public float Top {
            get {
                return (float)this.shape.GetType().InvokeMember(
                    "Top",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shape,
                    null);
            }

            set {
                object[] args = {value};
                this.shape.GetType().InvokeMember(
                    "Top",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shape,
                    args);
            }
        }

        /// <summary>
        /// Width is passed straight through. The aspect ratio is whatever PowerPoint applies when
        /// only one side is changed.
        /// </summary>
        public float Width {
            get {
                return (float)this.shape.GetType().InvokeMember(
                    "Width",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shape,
                    null);
            }

            set {
                object[] args = {value};
                this.shape.GetType().InvokeMember(
                    "Width",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shape,
                    args);
            }
        }

        /// <summary>
        /// Height on a single shape follows the same pattern as the other three position and size
        /// properties.
        /// </summary>
        public float Height {
            get {
                return (float)this.shape.GetType().InvokeMember(
                    "Height",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.shape,
                    null);
            }

            set {
                object[] args = {value};
                this.shape.GetType().InvokeMember(
                    "Height",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.shape,
                    args);
            }
        }
    }

    /// <summary>
    ///     This class represents a Shapes collection inside of PowerPoint.
    /// </summary>
    public sealed class ppShapes {
        /// <summary>
        ///     The shape collection.
        /// </summary>
        private readonly object shapes;

        /// <summary>
        ///     Constructor for the Shapes class.
        /// </summary>
        /// <param name="shapes">The collection of shapes to initialize with.</param>
        public ppShapes(object shapes) {
            // Holds a Shapes collection from either a slide or a master, since both constructors
            // build this wrapper from their own Shapes property.
            this.shapes = shapes;
        }

        /// <summary>
        ///     Adds a new textbox by the shape collection.
        /// </summary>
        /// <param name="orientation">Vertical or horizontal orientation.</param>
        /// <param name="x">The left coordinate.</param>
        /// <param name="y">The top coordinate.</param>
        /// <param name="width">The width of the bounding box.</param>
        /// <param name="height">The height of the bounding box.</param>
        /// <returns>The resulting shape.</returns>
        public ppShape AddTextbox(TextOrientation orientation, float x, float y, float width, float height) {
            // Arguments go in PowerPoint's positional order (orientation, left, top, width,
            // height), so swapping x and y here would misplace the box without any error.
            object[] args = {orientation, x, y, width, height};
            return new ppShape(
                this.shapes.GetType().InvokeMember(
                    "AddTextbox",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.shapes,
                    args));
        }

        /// <summary>
        ///     Adds a text effect of wordart.
        /// </summary>
        /// <param name="effect">The wordart effect to apply.</param>
        /// <param name="text">The text to apply the effect to.</param>
        /// <param name="font">The font to use.</param>
        /// <param name="size">The size of the font.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <returns>The resulting shape.</returns>
        public ppShape AddTextEffect(TextEffect effect, string text, string font, float size, float x, float y) {
            // The two false values fill the bold and italic slots, so WordArt is always plain. The
            // position follows, and PowerPoint sizes the shape from the text and font size.
            object[] args = {effect, text, font, size, false, false, x, y};
            return new ppShape(
                this.shapes.GetType().InvokeMember(
                    "AddTextEffect",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.shapes,
                    args));
        }

        /// <summary>
        ///     Adds an image to the slide.
        /// </summary>
        /// <param name="path">Path to load.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="width">Width to resize to.</param>
        /// <param name="height">Height to resize to.</param>
        /// <returns>The resulting shape.</returns>
        public ppShape AddPicture(string path, float x, float y, float width, float height) {
            // The false and true values are PowerPoint's LinkToFile and SaveWithDocument, so the
            // picture is embedded in the presentation, not linked to the file at path. Width and
            // height set the size it is scaled to on insertion.
            object[] args = {path, false, true, x, y, width, height};
            return new ppShape(
                this.shapes.GetType().InvokeMember(
                    "AddPicture",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.shapes,
                    args));
        }

        /// <summary>
        /// Creates a table shape with the given row and column counts at the given position and
        /// size. The returned ppShape exposes it through Table.
        /// </summary>
        public ppShape AddTable(int rows, int cols, float x, float y, float width, float height) {
            // The order is rows, columns, then left, top, width and height, matching PowerPoint's
            // AddTable parameters.
            object[] args = {rows, cols, x, y, width, height};
            return new ppShape(
                this.shapes.GetType().InvokeMember(
                    "AddTable",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.shapes,
                    args));
        }

        /// <summary>
        ///     Returns the total count of shapes.
        /// </summary>
        public int Count {
            // Each call asks PowerPoint again, so the value reflects shapes added or removed since
            // the last read.
            get {
                return
                    (int)
                    this.shapes.GetType().InvokeMember(
                        "Count",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.shapes,
                        null);
            }
        }

        /// <summary>
        ///     Gets the shape at the requested index.
        /// </summary>
        /// <param name="index">The index to retrieve.</param>
        /// <returns>The shape at this index.</returns>
        public ppShape this[int index] {
            get {
                // Maps the zero-based index to a one-based Item call. To loop over every shape, go
                // from 0 to Count − 1, which asks for Item(1) through Item(Count).
                object[] args = {index + 1};
                return new ppShape(
                    this.shapes.GetType().InvokeMember(
                        "Item",
                        System.Reflection.BindingFlags.InvokeMethod,
                        null,
                        this.shapes,
                        args));
            }
        }

        /// <summary>
        ///     Returns the entire collection of shapes as if it were a shaperange.
        /// </summary>
        public ppShapeRange Range {
            // Asks Count first, so an empty collection yields null instead of a call to Range on
            // nothing. Callers of Range must test for null.
            get {
                if (this.Count <= 0) {
                    return null;
                }

                // Passing Type.Missing leaves Range's index argument out, which makes PowerPoint
                // return a range over every shape in the collection.
                object[] args = {System.Type.Missing};
                return new ppShapeRange(
                    this.shapes.GetType().InvokeMember(
                        "Range",
                        System.Reflection.BindingFlags.InvokeMethod,
                        null,
                        this.shapes,
                        args));
            }
        }
    }

    /// <summary>
    ///     Class to represent a slide generically.
    /// </summary>
    public sealed class ppSlide {
        /// <summary>
        /// The raw COM slide. Shapes and Background below are built from it once, at construction.
        /// </summary>
        private readonly object slide;
        /// <summary>
        /// Fetched once in the constructor and reused. The wrapped collection is live, so shapes
        /// added later still appear through it.
        /// </summary>
        public readonly ppShapes Shapes;
        /// <summary>
        /// The slide's Background property, wrapped as a ppShapeRange, so its Fill can be reached
        /// through that class.
        /// </summary>
        public readonly ppShapeRange Background;

        /// <summary>
        /// Makes two COM calls at once, one for Shapes and one for Background, so building a
        /// ppSlide already needs a live, reachable slide.
        /// </summary>
        public ppSlide(object slide) {
            this.slide = slide;
            // this.slide must be assigned first, because both lookups call GetType on it.
            this.Shapes =
                new ppShapes(
                    this.slide.GetType().InvokeMember(
                        "Shapes",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.slide,
                        null));
            this.Background =
                new ppShapeRange(
                    this.slide.GetType().InvokeMember(
                        "Background",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.slide,
                        null));
        }

        /// <summary>
        ///     Returns the master for this slide object.
        /// </summary>
        /// <value>The master.</value>
        public ppMaster Master {
            // Unlike Shapes, the master is fetched again on each read, and every read builds a new
            // ppMaster with its own Shapes and Background lookups.
            get {
                return new ppMaster(
                    this.slide.GetType().InvokeMember(
                        "Master",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.slide,
                        null));
            }
        }

        /// <summary>
        /// The slide's name is read straight from PowerPoint. The cast expects a string and gives
        /// null only if the call returns null.
        /// </summary>
        public string Name {
            get {
                return (string)this.slide.GetType().InvokeMember(
                    "Name",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.slide,
                    null);
            }

            // Any exception from PowerPoint, such as a rejected name, is caught here and not
            // rethrown, so a failed rename leaves the old name in place without telling the
            // caller.
            set {
                try {
                    object[] args = {value};
                    this.slide.GetType().InvokeMember(
                        "Name",
                        System.Reflection.BindingFlags.SetProperty,
                        null,
                        this.slide,
                        args);
                }
                catch (Exception e) {
                    Exception e1 = e.InnerException;
                }
            }
        }

        /// <summary>
        /// Whether the slide takes its background from the master. As elsewhere, any value other
        /// than msoFalse reads as true.
        /// </summary>
        public bool FollowMasterBackground {
            get {
                var result =
                (MsoTriState)
                this.slide.GetType().InvokeMember(
                    "FollowMasterBackground",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.slide,
                    null);
                return result != MsoTriState.msoFalse;
            }

            set {
                // Turns the bool into the MsoTriState values PowerPoint expects: true becomes
                // msoTrue and false becomes msoFalse. Usually set to false before changing the
                // slide's own Background fill.
                object[] args = {value ? MsoTriState.msoTrue : MsoTriState.msoFalse};
                this.slide.GetType().InvokeMember(
                    "FollowMasterBackground",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.slide,
                    args);
            }
        }
    }

    /// <summary>
    ///     The class representing a slide set.
    /// </summary>
    public sealed class ppSlides {
        /// <summary>
        ///     The actual slides object.
        /// </summary>
        private readonly object slides;

        /// <summary>
        ///     Constructor for the collection of slides.
        /// </summary>
        /// <param name="slides">The slides object with which to initialize this class.</param>
        public ppSlides(object slides) {
            // Stores the Slides collection of one presentation, which ppPresentation's constructor
            // supplies.
            this.slides = slides;
        }

        /// <summary>
        ///     Adds a new slide.
        /// </summary>
        /// <param name="layout">The layout to use for this slide.</param>
        /// <returns>The new slide.</returns>
        public ppSlide Add(Layout layout) {
            // Places the new slide at position Count + 1, which is just past the last slide, so it
            // is always appended. With 3 slides it goes in at 4. This costs one extra Count call
            // before Add.
            object[] args = {this.Count + 1, layout};
            return new ppSlide(
                this.slides.GetType().InvokeMember(
                    "Add",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.slides,
                    args));
        }

        /// <summary>
        ///     Returns the total count.
        /// </summary>
        public int Count {
            // Read fresh on each access. Add relies on it to work out where the next slide goes.
            get {
                return
                    (int)
                    this.slides.GetType().InvokeMember(
                        "Count",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.slides,
                        null);
            }
        }

        /// <summary>
        ///     Returns the slide at the request spot.
        /// </summary>
        /// <param name="index">The index to return.</param>
        /// <returns>The slide located at this spot.</returns>
        public ppSlide this[int index] {
            get {
                // Zero-based to one-based: this[0] is PowerPoint's first slide. Each access builds
                // a new ppSlide, which also fetches that slide's Shapes and Background.
                object[] args = {index + 1};
                return new ppSlide(
                    this.slides.GetType().InvokeMember(
                        "Item",
                        System.Reflection.BindingFlags.InvokeMethod,
                        null,
                        this.slides,
                        args));
            }
        }
    }

    /// <summary>
    /// Wraps a presentation's PageSetup, exposing only the slide dimensions, in points.
    /// </summary>
    public sealed class ppPageSetup {
        private readonly object pageSetup;

        public ppPageSetup(object pageSetup) {
            this.pageSetup = pageSetup;
        }

        /// <summary>
        /// Reads and writes the slide width through live COM calls. Writing it changes the size of
        /// every slide in the presentation.
        /// </summary>
        public float SlideWidth {
            get {
                return (float)this.pageSetup.GetType().InvokeMember(
                    "SlideWidth",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.pageSetup,
                    null);
            }

            set {
                object[] args = {value};
                this.pageSetup.GetType().InvokeMember(
                    "SlideWidth",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.pageSetup,
                    args);
            }
        }

        /// <summary>
        /// Same pattern for height. The getter unboxes and expects a Single from PowerPoint.
        /// </summary>
        public float SlideHeight {
            get {
                return (float)this.pageSetup.GetType().InvokeMember(
                    "SlideHeight",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.pageSetup,
                    null);
            }

            set {
                object[] args = {value};
                this.pageSetup.GetType().InvokeMember(
                    "SlideHeight",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.pageSetup,
                    args);
            }
        }
    }

    /// <summary>
    /// Wraps a slide master. It has the same eager Shapes and Background fields as ppSlide, so
    /// content placed on it shows on slides that follow the master.
    /// </summary>
    public sealed class ppMaster {
        private readonly object master;
        public readonly ppShapes Shapes;
        public readonly ppShapeRange Background;

        /// <summary>
        /// Runs two COM lookups right away. It is reached both from ppPresentation's constructor
        /// and from each read of ppSlide.Master.
        /// </summary>
        public ppMaster(object master) {
            this.master = master;
            this.Shapes =
                new ppShapes(
                    this.master.GetType().InvokeMember(
                        "Shapes",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.master,
                        null));
            // As on ppSlide, the master's Background object is wrapped as a ppShapeRange so its
            // Fill can be used.
            this.Background =
                new ppShapeRange(
                    this.master.GetType().InvokeMember(
                        "Background",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.master,
                        null));
        }

        /// <summary>
        /// Read-only size of the master in points, read again on each access. It can serve to place
        /// shapes across the full slide area.
        /// </summary>
        public float Width {
            get {
                return (float)this.master.GetType().InvokeMember(
                    "Width",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.master,
                    null);
            }
        }

        /// <summary>
        /// Read-only height, taken fresh from PowerPoint each time it is read.
        /// </summary>
        public float Height {
            get {
                return (float)this.master.GetType().InvokeMember(
                    "Height",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.master,
                    null);
            }
        }
    }

    /// <summary>
    /// Wraps one open presentation. Slides, PageSetup and SlideMaster are fetched once when the
    /// wrapper is built.
    /// </summary>
    public sealed class ppPresentation {
        private readonly object doc;
        public readonly ppSlides Slides;
        public readonly ppPageSetup PageSetup;
        public readonly ppMaster SlideMaster;

        /// <summary>
        /// Makes three COM calls in a fixed order, and all need doc to be set first. An exception
        /// from any of them stops the constructor, so no wrapper is created.
        /// </summary>
        public ppPresentation(object presentation) {
            this.doc = presentation;
            this.Slides =
                new ppSlides(
                    this.doc.GetType().InvokeMember(
                        "Slides",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.doc,
                        null));
            this.PageSetup =
                new ppPageSetup(
                    this.doc.GetType().InvokeMember(
                        "PageSetup",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.doc,
                        null));
            this.SlideMaster =
                new ppMaster(
                    this.doc.GetType().InvokeMember(
                        "SlideMaster",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.doc,
                        null));
        }

        /// <summary>
        /// Closes the presentation in PowerPoint. The wrappers made from it are not cleared, so
        /// using them afterwards depends on what PowerPoint does with a closed document.
        /// </summary>
        public void Close() {
            object[] args = new object[0];
            this.doc.GetType().InvokeMember(
                "Close",
                System.Reflection.BindingFlags.InvokeMethod,
                null,
                this.doc,
                args);
        }
    }

    /// <summary>
    /// Wraps the application's Presentations collection and only lets callers create new
    /// presentations.
    /// </summary>
    public sealed class ppPresentations {
        /// <summary>
        ///     The presentations object.
        /// </summary>
        private readonly object presentations;

        /// <summary>
        ///     Constructor for the collection of presentations.
        /// </summary>
        /// <param name="presentations">The presentations object to initialize this class with.</param>
        public ppPresentations(object presentations) {
            this.presentations = presentations;
        }

        /// <summary>
        ///     Adds a presentation.
        /// </summary>
        /// <returns>
        ///     The new presentation.
        /// </returns>
        public ppPresentation Add() {
            // The single true argument is PowerPoint's WithWindow flag, so the new presentation
            // opens in a visible window.
            object[] args = {true};
            return new ppPresentation(
                this.presentations.GetType().InvokeMember(
                    "Add",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    this.presentations,
                    args));
        }
    }

    /// <summary>
    /// Entry point: constructing it starts PowerPoint, and every other wrapper is reached from its
    /// Presentations field.
    /// </summary>
    public sealed class PowerPointApp {
        private readonly object app;
        public readonly ppPresentations Presentations;

        public PowerPointApp() {
            // Resolves the "PowerPoint.Application" ProgID to a COM type and creates an instance.
            // This throws if PowerPoint cannot be started, before Presentations is filled in.
            this.app = System.Activator.CreateInstance(ComRegistry.GetTypeFromProgID("PowerPoint.Application"));
            this.Presentations =
                new ppPresentations(
                    this.app.GetType().InvokeMember(
                        "Presentations",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.app,
                        null));
        }

        /// <summary>
        /// Application visibility, read as a tri-state value in which anything other than msoFalse
        /// is true.
        /// </summary>
        public bool Visible {
            get {
                return (MsoTriState)this.app.GetType().InvokeMember(
                    "Visible",
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this.app,
                    null) != MsoTriState.msoFalse;
            }

            set {
                // The bool itself is passed, not an MsoTriState, and the late-bound call leaves it
                // to PowerPoint to accept it.
                object[] args = {value};
                this.app.GetType().InvokeMember(
                    "Visible",
                    System.Reflection.BindingFlags.SetProperty,
                    null,
                    this.app,
                    args);
            }
        }


        /// <summary>
        /// Brings the PowerPoint window to the front through the application's Activate method.
        /// </summary>
        public void Activate() {
            this.app.GetType().InvokeMember("Activate", System.Reflection.BindingFlags.InvokeMethod, null, this.app, null);
        }

        /// <summary>
        /// Ends the PowerPoint process. This wrapper and every wrapper made from it should not be
        /// used after this call.
        /// </summary>
        public void Quit() {
            this.app.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, this.app, null);
        }

        /// <summary>
        /// The main window handle, unboxed as an int, so the call must return a boxed Int32.
        /// </summary>
        public int HWND {
            get {
                return
                    (int)
                    this.app.GetType().InvokeMember(
                        "HWND",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.app,
                        null);
            }
        }

        /// <summary>
        /// The application's version string as PowerPoint reports it, read on each access.
        /// </summary>
        public string Version {
            get {
                return
                    (string)
                    this.app.GetType().InvokeMember(
                        "Version",
                        System.Reflection.BindingFlags.GetProperty,
                        null,
                        this.app,
                        null);
            }
        }
    }
}
